/*
 * Base for device proxies. Derived classes must supply login, logout, marker add, remove and
 * go-to, north setting and marker-string parsing. Smart tracking, PTZ direction OSD and raw PTZ
 * control have defaults that report failure until overridden. LoginId starts at -1 and can be set
 * from outside.
 */
using System;
using System.Collections.Generic;
using DorriRo.Model.Video;

namespace DorriRo.Video.Models
{
    /// <summary>
    /// 摄影机代理基类
    /// </summary>
    public abstract class BaseDevProxy
    {
        /// <summary>
        /// 登录ID，-1表示未登录
        /// </summary>
        public long LoginId { get; set; } = -1;

        /// <summary>
        /// The tests expect a successful login to leave LoginId at 1 or more, and Logout to put it
        /// back to -1.
        /// </summary>
        public abstract bool Login(string devIp, UInt16 devPort, string devUser, string devPwd);

        public abstract bool Logout();

        public abstract string AddMarker(double x, double y, string extData, double playerWidth, double playerHeight);

        public abstract bool RemoveMarker(string id);

        public abstract bool GotoMarker(string id);

        public abstract bool SetNorthCtrl();

        public abstract Dictionary<string, ViewshedOverlay> ParseMarkerString(string result, double playerWidth, double playerHeight);

        // 以下为设备不支持时的默认返回
        public virtual bool SetSmartTrackCfg(byte bEnable, uint nDuration = 300)
        {
            return false;
        }

        public virtual byte GetSmartTrackCfg()
        {
            // Returns 2. HKProxy's test expects this value when not logged in, and it differs from
            // the 0 and 1 that a logged-in device reports.
            return 2;
        }

        public virtual bool SetPTZDirectOSD(bool isOn)
        {
            return false;
        }

        public virtual bool GetPTZDirectionOSD()
        {
            return false;
        }

        public virtual bool PtzControl(int nPtzCmd, int nCmdState, Byte nParam1, Byte nParam2)
        {
            return false;
        }
    }
}
