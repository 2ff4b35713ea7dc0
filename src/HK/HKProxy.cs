/*
 * Drives a camera through the HCNetSDK library: login and logout, viewshed overlay markers,
 * road-info OSD, smart tracking and north alignment. The static type initializer starts the
 * library once for all instances, and Login stores the session id in LoginId, where 0 or more
 * means logged in and Logout puts back -1. Marker and OSD calls build ISAPI request strings and
 * send them through STDXMLConfig, which returns the reply text, "true" for an empty reply, or an
 * empty string on failure, so callers treat any non-empty result as success. Smart tracking and
 * north alignment instead pass marshalled structs to the binary config calls. Marker coordinates
 * are scaled between player pixels and a 0–255 range.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using DorriRo.Model.Video;
using DorriRo.Video.Models;

namespace DorriRo.Video.SDK.HK
{
    /// <summary>
    /// 海康摄影机代理类
    /// </summary>
    public class HKProxy : BaseDevProxy
    {
        /// <summary>
        /// SDK是否初始化
        /// </summary>
        static bool isInit = false;

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static HKProxy()
        {
            // Runs once before first use of the type; all instances share the result, and Login
            // returns false while it is false.
            isInit = HKSDK.NET_DVR_Init();
        }

        /// <summary>
        /// 海康SDK释放
        /// </summary>
        public static void SDKCleanup()
        {
            // Cleanup is called only after a successful init.
            if(isInit)
            {
                HKSDK.NET_DVR_Cleanup();
            }
        }

        /// <summary>
        /// 登录海康设备
        /// </summary>
        /// <param name="devIp">设备IP地址</param>
        /// <param name="devPort">设备端口</param>
        /// <param name="devUser">用户名</param>
        /// <param name="devPwd">密码</param>
        /// <returns>成功返回true</returns>
        public override bool Login(string devIp, ushort devPort, string devUser, string devPwd)
        {
            if (isInit)
            {
                // A LoginId of 0 or more means a session is already open, so the call returns true
                // without checking the given address or credentials.
                if (LoginId < 0)
                {
                    NET_DVR_DEVICEINFO_V30 deviceInfo = new NET_DVR_DEVICEINFO_V30();
                    // A negative id means the login failed; the filled device info is not kept.
                    this.LoginId = HKSDK.NET_DVR_Login_V30(devIp, devPort, devUser, devPwd, out deviceInfo);
                    if (LoginId < 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 海康SDK退出，以免内存损失
        /// </summary>
        /// <returns>成功返回true</returns>
        public override bool Logout()
        {
            if (LoginId >= 0)
            {
                // Returns true whenever a session id was held, whatever NET_DVR_Logout_V30
                // returns; the id is cleared to -1 either way.
                HKSDK.NET_DVR_Logout_V30((int)LoginId);
                LoginId = -1;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 在指定的坐标添加标签
        /// </summary>
        /// <param name="x">添加坐标轴X</param>
        /// <param name="y">添加坐标轴Y</param>
        /// <param name="extData">扩展数据，此处弃用</param>
        /// <returns>成功时返回添加成功后的ID值</returns>
        public override string AddMarker(double x, double y, string extData, double playerWidth, double playerHeight)
        {
            // The HTTP method and the ISAPI path share one string, and channel 1 is fixed.
            string url = "POST /ISAPI/System/Video/inputs/channels/1/viewshedOverlay";
            string mPostStr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ViewshedOverlay version=\"2.0\" xmlns=\"http://www.hikvision.com/ver20/XMLSchema\"><Coordinates><positionX>{0}</positionX><positionY>{1}</positionY></Coordinates><customInfo>DorriRo</customInfo></ViewshedOverlay>";

            // Player pixels are mapped to 0–255: with a 1280-pixel-wide player, x 640 becomes 640
            // × 255 / 1280 = 127.5, truncated to 127.
            double factorX = 255d / playerWidth;
            double factorY = 255d / playerHeight;

            mPostStr = String.Format(mPostStr, (int)(x * factorX), (int)(y * factorY));

            string result = STDXMLConfig(url, mPostStr);
            if (result.Length > 0)
            {
                // The new overlay id comes from the first VOID element holding digits; a reply
                // without one, including the "true" placeholder, gives an empty string.
                Match m = Regex.Match(result, "<VOID>\\s*(\\d+)\\s*</VOID>", RegexOptions.IgnoreCase);
                if (m != null && m.Success)
                {
                    return m.Groups[1].Value;
                }
            }

            //写入对象失败
            return string.Empty;
        }

        /// <summary>
        /// 删除坐标标签
        /// </summary>
        /// <param name="id">要删除的标签ID值</param>
        /// <returns>成功返回true</returns>
        public override bool RemoveMarker(string id)
        {
            // The id goes into the query string as given; any non-empty reply counts as success.
            string url = String.Format("DELETE /ISAPI/System/Video/inputs/channels/1/viewshedOverlay?VOID={0}", id);
            string result = STDXMLConfig(url, String.Empty);
            if (result.Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 移动到指定的坐标轴点位
        /// </summary>
        /// <param name="id"></param>
        /// <returns> 成功返回true</returns>
        public override bool GotoMarker(string id)
        {
            // Only a GET of the overlay with this id is sent; success means the device returned
            // any reply at all.
            string url = String.Format("GET /ISAPI/System/Video/inputs/channels/1/viewshedOverlay?VOID={0}", id);
            string result = STDXMLConfig(url, "");
            if (result.Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 设置人体跟随追踪
        /// </summary>
        /// <param name="bEnable">是否允许,0：远端关闭,1：远端开启,2：禁用远端的开关</param>
        /// <param name="nDuration">追踪时间</param>
        /// <returns>跟随是否成功</returns>
        public override bool SetSmartTrackCfg(byte bEnable, uint nDuration = 300)
        {
            if (LoginId >= 0)
            {
                IntPtr lpInBuffer = IntPtr.Zero;
                try
                {
                    NET_DVR_SMARTTRACKCFG struTrackCfg = new NET_DVR_SMARTTRACKCFG();
                    struTrackCfg.byEnable = bEnable;
                    struTrackCfg.dwDuration = nDuration;
                    // dwSize carries the marshalled struct size alongside the enable flag and
                    // duration.
                    struTrackCfg.dwSize = (uint)Marshal.SizeOf(typeof(NET_DVR_SMARTTRACKCFG));

                    lpInBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_SMARTTRACKCFG)));
                    Marshal.StructureToPtr(struTrackCfg, lpInBuffer, true);

                    // Channel 1 is fixed; the buffer is freed in finally after the return value
                    // has been computed.
                    return HKSDK.NET_DVR_SetDVRConfig((int)LoginId, HKConst.NET_DVR_SET_SMARTTRACKCFG, 1, lpInBuffer, struTrackCfg.dwSize);
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    Marshal.FreeHGlobal(lpInBuffer);
                }
            }

            return false;
        }

        /// <summary>
        /// 获取人自动跟踪设置
        /// </summary>
        /// <returns>错误返回2,关闭为0,开启为1</returns>
        public override byte GetSmartTrackCfg()
        {
            if (LoginId >= 0)
            {
                IntPtr lpOutBuffer = IntPtr.Zero;
                uint lpBytesReturned = 0;

                try
                {
                    NET_DVR_SMARTTRACKCFG struTrackCfg = new NET_DVR_SMARTTRACKCFG();
                    // dwSize is written into the buffer before the call; on success the filled
                    // buffer is copied back into the struct and its byEnable is returned.
                    struTrackCfg.dwSize = (uint)Marshal.SizeOf(typeof(NET_DVR_SMARTTRACKCFG));
                    lpOutBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_SMARTTRACKCFG)));
                    Marshal.StructureToPtr(struTrackCfg, lpOutBuffer, true);

                    bool result = HKSDK.NET_DVR_GetDVRConfig((int)LoginId, HKConst.NET_DVR_GET_SMARTTRACKCFG, 1, lpOutBuffer, struTrackCfg.dwSize, ref lpBytesReturned);
                    if (result)
                    {
                        struTrackCfg = (NET_DVR_SMARTTRACKCFG)Marshal.PtrToStructure(lpOutBuffer, typeof(NET_DVR_SMARTTRACKCFG));
                        //已登录,成功返回
                        return struTrackCfg.byEnable;
                    }
                }
                catch (Exception)
                {
                    return 2;
                }
                finally
                {
                    Marshal.FreeHGlobal(lpOutBuffer);
                }
            }

            // A failed SDK call also falls through to here, so 2 stands for no session, failure or
            // exception.
            return 2;
        }

        /// <summary>
        /// 设置PTOZ能OSD
        /// </summary>
        /// <param name="isOn">是否开启</param>
        /// <returns>成功返回true</returns>
        public override bool SetPTZDirectOSD(bool isOn)
        {
            string url = "PUT /ISAPI/System/Video/inputs/channels/1/roadInfo/1/overlays";
            // isOn becomes the text true or false, sent with an empty overlay list.
            string mPostStr = String.Format("<RoadInfo><displayRoadInfo>{0}</displayRoadInfo><RoadInfoOverlayList /></RoadInfo>", isOn ? "true" : "false");

            string result = STDXMLConfig(url, mPostStr);
            if (result.Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否显示方向标志
        /// </summary>
        /// <returns>成功返回true显示,否则false</returns>
        public override bool GetPTZDirectionOSD()
        {
            string url = "GET /ISAPI/System/Video/inputs/channels/1/roadInfo/1/overlays";
            string result = STDXMLConfig(url, "");
            if (result.Length > 0)
            {
                // Only the displayRoadInfo element decides; other elements may be true as well.
                if (Regex.IsMatch(result, "<displayRoadInfo>\\s*true\\s*</displayRoadInfo>", RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指向北方的方向
        /// </summary>
        /// <returns>成功返回true</returns>
        public override bool SetNorthCtrl()
        {
            if (LoginId >= 0)
            {
                IntPtr lpCondBuffer = IntPtr.Zero;
                IntPtr lpStatusBuffer = IntPtr.Zero;
                try
                {
                    NET_DVR_COMPASS_COND cond = new NET_DVR_COMPASS_COND();
                    cond.dwChannel = 1;
                    // The struct asks for channel 1, with dwSize set to its marshalled size.
                    cond.dwSize = (uint)Marshal.SizeOf(cond);

                    lpCondBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(cond));
                    Marshal.StructureToPtr(cond, lpCondBuffer, true);
                    // The status buffer is 16 KB (16,384 bytes), and that size is passed as
                    // dwStatusSize.
                    lpStatusBuffer = Marshal.AllocHGlobal(HKConst.STATUS_LEN_XML);

                    NET_DVR_STD_CONTROL control = new NET_DVR_STD_CONTROL();
                    control.lpCondBuffer = lpCondBuffer;
                    control.dwCondSize = cond.dwSize;
                    control.lpStatusBuffer = lpStatusBuffer;
                    control.dwStatusSize = HKConst.STATUS_LEN_XML;

                    bool result = HKSDK.NET_DVR_STDControl((int)LoginId, HKConst.NET_DVR_COMPASS_NORTH_CTRL, ref control);
                    if (result == false)
                    {
                        uint ErrorCode = HKSDK.NET_DVR_GetLastError();
                    }

                    return result;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    // Both buffers are freed on every path; FreeHGlobal ignores IntPtr.Zero if an
                    // allocation was not reached.
                    Marshal.FreeHGlobal(lpCondBuffer);
                    Marshal.FreeHGlobal(lpStatusBuffer);
                }
            }

            return false;
        }

        /// <summary>
        /// 3.1.57	获取标签插入能力
        /// </summary>
        /// <returns>成功返回Strings</returns>
        public string GetDeviceCapablitities()
        {
            string url = "GET /ISAPI/System/Video/inputs/channels/1/viewshedOverlay/capabilities";
            string result = STDXMLConfig(url, "");
            if (result.Length > 0)
            {
                // Returns the capability XML, or "true" when the device answers with an empty
                // body.
                return result;
            }

            return string.Empty;
        }

        /// <summary>
        /// 清除所有的坐标标签
        /// </summary>
        /// <returns>成功返回true</returns>
        public bool RemoveAllMarker()
        {
            // A DELETE without a VOID parameter addresses the whole overlay list of channel 1.
            string url = "DELETE /ISAPI/System/Video/inputs/channels/1/viewshedOverlay";

            string result = STDXMLConfig(url, "");
            if (result.Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 扩展的平台接入协议的配置接口
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="xml">XML数据</param>
        /// <returns>成功返回xml,否则空的字符串</returns>
        public string STDXMLConfig(string url, string xml)
        {
            if (LoginId >= 0)
            {
                IntPtr lpInBuffer = IntPtr.Zero;
                IntPtr lpRequestUrl = IntPtr.Zero;
                IntPtr lpOutBuffer = IntPtr.Zero;
                IntPtr lpStatusBuffer = IntPtr.Zero;

                try
                {
                    NET_DVR_XML_CONFIG_INPUT struInput = new NET_DVR_XML_CONFIG_INPUT() ;

                    // The request is copied into unmanaged ANSI text ending in a zero byte; the
                    // length passed is the string's character count.
                    lpRequestUrl = Marshal.StringToHGlobalAnsi(url);
                    struInput.lpRequestUrl = lpRequestUrl ;
                    struInput.dwRequestUrlLen = (uint)url.Length;
                    //param of input
                    if (xml.Length > 0)
                    {
                        lpInBuffer = Marshal.StringToHGlobalAnsi(xml);
                        struInput.lpInBuffer = lpInBuffer ;
                        struInput.dwInBufferSize = (uint)xml.Length;
                    }
                    struInput.dwSize = (uint)Marshal.SizeOf(typeof(NET_DVR_XML_CONFIG_INPUT)) ;

                    // Output space is 10 MB (1024 × 1024 × 10 = 10,485,760 bytes) and status space
                    // 16 KB (16,384 bytes), both allocated again on every call.
                    lpOutBuffer = Marshal.AllocHGlobal(HKConst.MAX_LEN_XML);
                    lpStatusBuffer = Marshal.AllocHGlobal(HKConst.ISAPI_STATUS_LEN);
                    NET_DVR_XML_CONFIG_OUTPUT struOutput = new NET_DVR_XML_CONFIG_OUTPUT();
                    struOutput.lpOutBuffer = lpOutBuffer;
                    struOutput.dwOutBufferSize = HKConst.MAX_LEN_XML;
                    struOutput.lpStatusBuffer = lpStatusBuffer;
                    struOutput.dwStatusSize = HKConst.ISAPI_STATUS_LEN;
                    struOutput.dwSize = (uint)Marshal.SizeOf(typeof(NET_DVR_XML_CONFIG_OUTPUT)) ;

                    if (HKSDK.NET_DVR_STDXMLConfig( (int)LoginId , ref struInput , ref struOutput ))
                    {
                        // The reply is read as ANSI text up to its first zero byte.
                        string strResult = Marshal.PtrToStringAnsi(struOutput.lpOutBuffer);
                        if (String.IsNullOrEmpty(strResult))
                        {
                            // An empty reply becomes "true", so callers that test only for a
                            // non-empty result count body-less successes.
                            strResult = "true";
                        }

                        return strResult;
                    }
                    uint err = HKSDK.NET_DVR_GetLastError();
                }
                catch (Exception)
                {
                }
                finally
                {
                    // All four buffers are freed on every path, including the early return; any
                    // that were never allocated are IntPtr.Zero, which FreeHGlobal ignores.
                    Marshal.FreeHGlobal(lpInBuffer);
                    Marshal.FreeHGlobal(lpRequestUrl);
                    Marshal.FreeHGlobal(lpOutBuffer);
                    Marshal.FreeHGlobal(lpStatusBuffer);
                }
            }

            // An empty string means no session, a failed SDK call or an exception.
            return String.Empty;
        }


        /// <summary>
        /// 解析从设备获取到的坐标标签数据
        /// </summary>
        /// <param name="result">获取Xml字符串</param>
        /// <returns>解析后的数据</returns>
        public override Dictionary<string, ViewshedOverlay> ParseMarkerString(string result , double playerWidth , double playerHeight)
        {
            Dictionary<string, ViewshedOverlay> vOverlays = new Dictionary<string, ViewshedOverlay>();
            // These are the same 255-based factors as in AddMarker, used here in reverse.
            double factorX = 255d / playerWidth;
            double factorY = 255d / playerHeight;
            // Records are ';'-separated, each "id,x,y"; trailing semicolons are trimmed, and
            // records with fewer than three fields are skipped.
            result = result.TrimEnd(new char[] { ';' });
            string[] strArray = result.Split(new char[] { ';' });
            foreach (var str in strArray)
            {
                string[] ss = str.Split(new char[] { ',' });

                if (ss.Length < 3)
                    continue;

                string markerId = String.Empty;
                double X = -1;
                double Y = -1;

                markerId = ss[0];
                // A field that fails to parse becomes 0, not -1, because TryParse writes 0 on
                // failure.
                double.TryParse(ss[1], out X);
                double.TryParse(ss[2], out Y);

                // Records with an empty id or a negative coordinate are skipped.
                if (markerId.Length > 0 && X >= 0 && Y >= 0)
                {
                    ViewshedOverlay vOverlay = new ViewshedOverlay()
                    {
                        X = (int)X / factorX,
                        Y = (int)Y / factorY,
                        VOID = markerId
                    };

                    // A repeated id makes Add throw ArgumentException, which is not caught here.
                    vOverlays.Add(markerId, vOverlay);
                }
            }

            return vOverlays;
        }

    }
}
