/*
 * Wraps one camera session on the native ARNET library behind the BaseDevProxy operations: login
 * and logout, point labels, north alignment, rain-brush PTZ, location and label queries. A static
 * flag, set once by the type initializer, records whether the library started, and every instance
 * checks it before logging in. Login stores the native handle in LoginId; each method that talks
 * to the device refuses to run while LoginId is 0 or less, and Logout puts it back to -1. Strings
 * go into fixed-length byte fields through CopyStringToByte. Most native calls sit in try/catch
 * blocks that discard the exception, so a failure shows only in the return value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using DorriRo.Model.Video;
using DorriRo.Video.Models;

namespace DorriRo.Video.SDK.GXX
{
    /// <summary>
    /// 广迅讯摄影机代理类
    /// </summary>
    public class GXXProxy : BaseDevProxy
    {
        /// <summary>
        /// SDK是否初始化
        /// </summary>
        static bool isInit = false;

        /// <summary>
        /// 静态方法中执行SDK初化
        /// </summary>
        static GXXProxy()
        {
            // Runs once, before the first instance is built or any static member is used, so all
            // proxies share one library start-up.
            SDKInit();
        }

        /// <summary>
        /// 初始化广讯讯SDK
        /// </summary>
        public static void SDKInit()
        {
            // No init parameters are passed; isInit takes the result, and Login does nothing while
            // it is false.
            isInit = GXXSDK.ARNET_Init(IntPtr.Zero);
        }

        /// <summary>
        /// 释放广讯讯SDK
        /// </summary>
        public static void SDKCleanup()
        {
            // Cleanup is attempted only after a successful init, and any exception from the native
            // call is swallowed.
            if (isInit)
            {
                try
                {
                    GXXSDK.ARNET_Cleanup();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 登录设备
        /// </summary>
        /// <param name="devIp">设备IP</param>
        /// <param name="devPort">设备端口</param>
        /// <param name="devUser">设备用户名</param>
        /// <param name="devPwd">设备密码</param>
        /// <returns>成功返回True</returns>
        public override bool Login(string devIp, UInt16 devPort, string devUser, string devPwd)
        {
            bool result = false;
            if (isInit == false)
            {
                return result;
            }

            // An existing handle above 0 returns true at once, whatever address or account is
            // passed, so switching devices needs Logout first.
            if (LoginId > 0)
            {
                return true;
            }

            try
            {
                ARNET_DEVICE_INFO devInfo = new ARNET_DEVICE_INFO();
                ARNET_LOGIN_INFO logInfo = new ARNET_LOGIN_INFO();
                // Name and password become 17-byte fields and the IP text a 20-byte field, each
                // zero-padded or cut to that length; a null string makes GetBytes throw, which
                // ends as false.
                logInfo.LoginName = CopyStringToByte(devUser, 17);
                logInfo.LoginPsw = CopyStringToByte(devPwd, 17);
                logInfo.sDevIP = CopyStringToByte(devIp, 20);
                logInfo.wDevPort = devPort;
                // Video is requested over TCP; the UDP hole-punch flag is set to 1 and client UDP
                // port 0 is passed.
                logInfo.eMonTranMode = EnumMonTranMode.GS_MTM_TCP;
                logInfo.bUdpMakeHole = 1;
                logInfo.wClientUdpPort = 0;

                // No status or message callbacks are registered, so both callback and user
                // pointers are null.
                this.LoginId = GXXSDK.ARNET_Login(logInfo, ref devInfo, null, IntPtr.Zero, null, IntPtr.Zero);
                // Only a handle greater than 0 counts as a session.
                result = this.LoginId > 0;
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// 退去：设备
        /// </summary>
        /// <returns>成功返回True</returns>
        public override bool Logout()
        {
            bool result = false;
            if (LoginId <= 0)
            {
                return result;
            }
            try
            {
                result = GXXSDK.ARNET_LogOut(LoginId);
            }
            catch (Exception)
            {
            }

            // The handle is cleared even when ARNET_LogOut returns false or throws, so the next
            // Login always opens a new session.
            LoginId = -1;
            return result;
        }

        /// <summary>
        /// 打坐标轴标签
        /// </summary>
        /// <param name="x">坐标轴X值</param>
        /// <param name="y">坐标轴Y值</param>
        /// <param name="extData">标签内容</param>
        /// <returns>返回添加成功后的ID值</returns>
        public override string AddMarker(double x, double y, string extData, double playerWidth, double playerHeight)
        {
            int nLableID = -1;
            if (this.LoginId <= 0)
            {
                return String.Empty;
            }

            AR_LableEx sei = new AR_LableEx();
            AR_POS Point = new AR_POS();
            // Coordinates are truncated toward zero, e.g. 12.9 becomes 12.
            Point.x = (int)x;
            Point.y = (int)y;
            // extData is stored in a 2048-byte field, zero-padded or cut to that length.
            sei.chContent = CopyStringToByte(extData, 2048);
            sei.eType = AR_Type.AR_LABLE_POINT;
            sei.nPosNum = 1;
            // Only the first of the 20 position slots is filled; nPosNum = 1 tells the library to
            // read just that one.
            sei.stPos = new AR_POS[20];
            sei.stPos[0] = Point;

            try
            {
                // The struct goes by reference so the library can write the new label id into nID,
                // which is read only when the add succeeds.
                if (GXXSDK.ARNET_LableEx_Add(this.LoginId, ref sei))
                    nLableID = sei.nID;
            }
            catch (Exception)
            {
            }

            // A failed or throwing add returns "-1", whereas no session returns an empty string.
            return nLableID.ToString();
        }

        /// <summary>
        /// 移除已经定位过得标签
        /// </summary>
        /// <param name="id">要移除标签的ID值</param>
        /// <returns>成功返回True</returns>
        public override bool RemoveMarker(string id)
        {
            bool result = false;
            if (this.LoginId <= 0)
            {
                return result;
            }

            try
            {
                // A non-numeric or null id makes int.Parse throw, which ends as false; negative
                // ids such as the "-1" from a failed AddMarker are never sent.
                int nLableID = int.Parse(id);
                if (nLableID >= 0)
                {
                    result = GXXSDK.ARNET_Lable_Delete(this.LoginId, nLableID);
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// 快速指向标签点
        /// </summary>
        /// <param name="id">要指向标签的ID</param>
        /// <returns>成功返回True</returns>
        public override bool GotoMarker(string id)
        {
            bool result = false;
            if (this.LoginId <= 0)
            {
                return result;
            }

            try
            {
                // A parse failure ends as false; negative ids go to the library as they are.
                result = GXXSDK.ARNET_Lable_Center(this.LoginId, int.Parse(id));
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// 更新方向
        /// </summary>
        /// <returns>成功返回True</returns>
        public override bool SetNorthCtrl()
        {
            bool result = false;
            if (this.LoginId <= 0)
            {
                return result;
            }

            try
            {
                // true is passed as the bAuto argument.
                result = GXXSDK.ARNET_AR_SetNorth(this.LoginId, true);
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// 解析从设备获取到的坐标标签数据
        /// </summary>
        /// <param name="result">获取的字符串</param>
        /// <returns>解析后的数据</returns>
        public override Dictionary<string, ViewshedOverlay> ParseMarkerString(string result, double playerWidth, double playerHeight)
        {
            Dictionary<string, ViewshedOverlay> vOverlays = new Dictionary<string, ViewshedOverlay>();
            // Input is a ';'-separated list of comma-separated records; trailing semicolons are
            // trimmed so no empty last record is produced.
            result = result.TrimEnd(new char[] { ';' });
            string[] strArray = result.Split(new char[] { ';' });
            foreach (var str in strArray)
            {
                string[] ss = str.Split(new char[] { ',' });

                // Field 0 is the id and fields 2 and 3 the coordinates, so at least four fields
                // are needed and field 1 is not read.
                if (ss.Length < 4)
                    continue;

                string markerId = String.Empty;
                int X = -1;
                int Y = -1 ;

                markerId = ss[0];
                // TryParse writes 0 on failure, replacing the -1 start value, so "7,a,x,40" gives
                // X 0 and Y 40.
                int.TryParse(ss[2], out X);
                int.TryParse(ss[3], out Y);

                ViewshedOverlay vOverlay = new ViewshedOverlay()
                {
                    X = X ,
                    Y = Y ,
                    VOID = markerId ,
                    
                };

                // Coordinates are stored as parsed; a repeated id makes Add throw
                // ArgumentException, which is not caught here.
                vOverlays.Add(markerId, vOverlay);
            }

            return vOverlays;
        }

        /// <summary>
        /// 设备云台控制
        /// </summary>
        /// <param name="nPtzCmd">命令模块</param>
        /// <param name="nCmdState">命令状态</param>
        /// <param name="nParam1">控制参数1,值依赖于命令</param>
        /// <param name="nParam2">控制参数2,值依赖于命令</param>
        /// <returns>成功返回true</returns>
        public override bool PtzControl(int nPtzCmd, int nCmdState, Byte nParam1, Byte nParam2)
        {
            bool result = false;
            if (this.LoginId <= 0)
            {
                return result;
            }

            try
            {
                // Only the brush command is handled; any other nPtzCmd returns false without a
                // native call.
                if (nPtzCmd == SDKEngineConst.CAMERA_BRUSH_CTRL)
                {
                    enPtzAction nAction;
                    // State 1 starts the brush and every other value stops it, so 0 and 2 both map
                    // to PTZ_RAIN_STOP.
                    if (nCmdState == 1)
                    {
                        nAction = enPtzAction.PTZ_RAIN_START;
                    }
                    else
                    {
                        nAction = enPtzAction.PTZ_RAIN_STOP;
                    }

                    result = GXXSDK.ARNET_PtzCtrl(this.LoginId, nAction, nParam1, nParam2);

                    //Error code使用Debug输出
                    int errorCode = GXXSDK.ARNET_GetLastError();
                    // The error code is read after each brush call, successful or not;
                    // Debug.WriteLine only prints in builds with DEBUG defined.
                    Debug.WriteLine(String.Format("ErrorCode={0}", errorCode));
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// 查询所以标签(扩展)
        /// </summary>
        /// <param name="flag">是否存在</param>
        /// <returns>成功返回打坐标轴列表</returns>
        public AR_LableEx[] QueryLabelEx(ref bool flag)
        {
            AR_LableEx[] arLabel = null;
            if (this.LoginId <= 0)
            {
                // With no session the result is null and flag is left as the caller set it; flag
                // also stays unchanged if the count or the query throws.
                return arLabel;
            }

            try
            {
                int nCount = this.GetLableCount();
                // The array is sized from GetLableCount before the query, so a count of 0 gives an
                // empty array; the count the query writes back into nCount is discarded.
                arLabel = new AR_LableEx[nCount];

                //查询
                flag = GXXSDK.ARNET_LableEx_Query(this.LoginId, arLabel, ref nCount);
            }
            catch (Exception)
            {
            }

            return arLabel;
        }

        /// <summary>
        /// 查询所以标签
        /// </summary>
        /// <param name="flag">是否存在</param>
        /// <returns>成功返回打坐标轴列表</returns>
        public AR_Lable[] QueryLabel(ref bool flag)
        {
            AR_Lable[] arLabel = null;
            if (this.LoginId <= 0)
            {
                return arLabel;
            }

            try
            {
                // Same count-then-query steps as QueryLabelEx, with the basic AR_Lable layout and
                // ARNET_Lable_Query.
                int nCount = this.GetLableCount();
                arLabel = new AR_Lable[nCount];

                //查询
                flag = GXXSDK.ARNET_Lable_Query(this.LoginId, arLabel, ref nCount);
            }
            catch (Exception)
            {
            }

            return arLabel;
        }

        /// <summary>
        /// 设置当前摄影机的位置信息
        /// </summary>
        /// <param name="lon">经度</param>
        /// <param name="lat">纬度</param>
        /// <param name="alti">海拔</param>
        /// <returns>成功返回true</returns>
        public bool SetLocation(float lon, float lat, float alti)
        {
            bool result = false;
            if (this.LoginId <= 0)
            {
                return result;
            }

            IntPtr pLocation = IntPtr.Zero;
            try
            {
                AR_LOCATION Location = new AR_LOCATION();
                Location.fLongitude = lon;
                Location.fLatitude = lat;
                Location.fAltitude = alti;
                // The struct is copied into unmanaged memory because ARNET_AR_SetLocation takes a
                // raw pointer.
                pLocation = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(AR_LOCATION)));
                Marshal.StructureToPtr(Location, pLocation, true);
                result = GXXSDK.ARNET_AR_SetLocation(this.LoginId, pLocation);
            }

            catch (Exception)
            {
            }
            finally
            {
                // FreeHGlobal ignores IntPtr.Zero, so this also runs when the allocation was never
                // reached.
                Marshal.FreeHGlobal(pLocation);
            }
            return result;
        }

        /// <summary>
        /// 获取标签数量
        /// </summary>
        /// <returns>成功返回标签数量</returns>
        public int GetLableCount()
        {
            int Count = 0;
            if (this.LoginId <= 0)
            {
                return Count;
            }

            try
            {
                int nMaxCount = 0;
                // The device maximum goes into nMaxCount and is dropped; only the current count is
                // returned, and 0 also results when there is no session or the call throws.
                GXXSDK.ARNET_Lable_QueryCount(this.LoginId, ref nMaxCount, ref Count);
            }
            catch (Exception)
            {
            }

            return Count;
        }

        /// <summary>
        /// 标签回调
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="nOperation"></param>
        /// <param name="pSei"></param>
        /// <param name="nNum"></param>
        /// <param name="pUser"></param>
        public void ARLableCallbackFun(IntPtr handle, AR_OPERATION nOperation, IntPtr pSei, int nNum, IntPtr pUser)
        {
        }

        /// <summary>
        /// 拷贝字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public byte[] CopyStringToByte(string str, int len)
        {
            // The array is zero-filled and exactly len bytes long; source bytes past len are
            // dropped, e.g. "admin" with len 17 gives 5 bytes followed by 12 zeros.
            byte[] dst = new byte[len];
            byte[] src = System.Text.Encoding.Default.GetBytes(str);
            for (int i = 0; i < src.Length && i < len; i++)
            {
                dst[i] = src[i];
            }
            return dst;
        }

        /// <summary>
        /// Byte数组转字符串，遇到结束符0为止
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ByteToString(byte[] data)
        {
            int count = 0;
            // Counts bytes up to the first zero: a 20-byte buffer whose first zero is at index 9
            // decodes 9 bytes, and an array with no zero is decoded whole.
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] > 0)
                {
                    count++;
                }
                else
                {
                    break;
                }
            }
            return System.Text.Encoding.Default.GetString(data, 0, count);
        }

    }
}
