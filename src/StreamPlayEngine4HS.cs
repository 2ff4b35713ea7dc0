using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK
{
    /// <summary>
    /// Static wrapper over XSStreamPlayLib.dll. All state is static, so the whole process shares
    /// one login table keyed by server IP string.
    /// </summary>
    public class StreamPlayEngine4HS
    {
        /// <summary>
        /// 全局的海视登录ID--调试临时存储.
        /// </summary>
        public static int glbLoginID = -1;
        /// <summary>
        /// 全局的海视IP和登录ID映射
        /// </summary>
        public static Dictionary<string, HsServerLoginResult> glbDictHsIP2ID = new Dictionary<string, HsServerLoginResult>();

        /// <summary>
        /// Every import in this class uses this name, so the DLL must be on the process search path
        /// when the first call runs.
        /// </summary>
        private const string cnsDllName = "XSStreamPlayLib.dll";

        #region DLL处理函数.
        /// <summary>
        /// 控制海视camera的PTZ预设位
        /// </summary>
        /// <param name="identify">海视登录ID</param>
        /// <param name="nCmd">控制命令</param>
        /// <param name="nIndex"></param>
        /// <param name="nChannel"></param>
        /// <returns></returns>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        static extern bool nvs_presetPTZByDVR(int identify, int nCmd, int nIndex, int nChannel);

        /// <summary>
        /// 登录录像服务器
        /// </summary>
        /// <param name="sIP"></param>
        /// <param name="nPort"></param>
        /// <param name="sUser"></param>
        /// <param name="skeyStrCode"></param>
        /// <returns></returns>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        static extern int nvs_loginDVR(string sIP, int nPort, string sUser, string skeyStrCode);

        /// <summary>
        /// 注销录像服务器
        /// </summary>
        /// <param name="identify"></param>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        static extern void nvs_logoutDVR(int identify);

        /// <summary>
        /// 启动摄像头的视频流
        /// 回调函数输出的是H264的NALU数据
        /// 回调函数为 void CALLBACK NVSPlayerCallback (NVSCallBack_PlayData* pData)
        /// </summary>
        /// <param name="identify"></param>
        /// <param name="nChannelID"></param>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        static extern bool nvs_playVideoByDVR(int identify, int nChannelID, IntPtr hWnd);

        /// <summary>
        /// 停止摄像头的视频流
        /// </summary>
        /// <param name="identify"></param>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        static extern bool nvs_stopPlayVideoByDVR(int identify, IntPtr hWnd);

        /// <summary>
        /// 设置摄像头播放窗口
        /// </summary>
        /// <param name="identify">与服务器的连接标识</param>
        /// <param name="palyWindow">窗口句柄数组</param> 
        /// <param name="nMaxCount">数组的最大长度</param>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        static extern int nvs_setPlayWindow(int identify, IntPtr[] palyWindow, int nMaxCount);

        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr nvs_getCameraInfo(int identify, ref int nCount);
        #endregion


        /// <summary>
        /// 连接海视设备
        /// </summary>
        /// <param name="sIP"></param>
        /// <param name="nPort"></param>
        /// <param name="sUserName"></param>
        /// <param name="skeyStrCode"></param>
        /// <returns></returns>
        public static int Connect2HS(string sIP, int nPort, string sUserName, string skeyStrCode)
        {
            // Login happens once per IP. A repeat call returns the cached ID and ignores port,
            // user and key, so new credentials apply only after Disconnect clears the table.
            if (!glbDictHsIP2ID.ContainsKey(sIP))
            {
                glbLoginID = nvs_loginDVR(sIP, nPort, sUserName, skeyStrCode);
                // Only a positive ID counts as success. On zero or a negative value the ID is
                // still returned, but nothing is cached, so the next call for this IP tries the
                // login again.
                if (glbLoginID > 0)
                {
                    // This also sets the PTZ engine's shared handle to this login. PTZ methods
                    // that take no IP act on whichever server was logged in or looked up most
                    // recently.
                    PTZControlEngine4HS.nLonginID = glbLoginID;
                    var r = new HsServerLoginResult { nLoginID = glbLoginID };
                    glbDictHsIP2ID.Add(sIP, r);
                    Debug.Print($"nvs_loginDVR = {glbLoginID}");
                }

            }
            else
            {
                // glbLoginID is overwritten here too, so it always holds the ID of the last server
                // requested.
                glbLoginID = glbDictHsIP2ID[sIP].nLoginID;
            }
            return glbLoginID;
        }

        /// <summary>
        /// 断开与海视设备的连接
        /// 注意:没有提供断开单一海视服务器的情况,只能全部断开
        /// </summary>
        public static void Disconnect()
        {
            // Logs out every cached server. Clearing the table afterwards makes a later Connect2HS
            // log in again.
            foreach (var item in glbDictHsIP2ID.Values)
            {
                nvs_logoutDVR(item.nLoginID);
            }
            glbDictHsIP2ID.Clear();
        }

        /// <summary>
        /// 设置播放窗口,实际播放前必须调用该方法
        /// </summary>
        /// <param name="sIP"></param>
        /// <param name="playWnd"></param>
        public static void SetPlayWnd(string sIP, IntPtr[] playWnd)
        {
            if (glbDictHsIP2ID.ContainsKey(sIP))
            {
                HsServerLoginResult r = glbDictHsIP2ID[sIP];
                int nLoginID = r.nLoginID;
                if (!r.bIsSetPlayWnd)//方法每次调用都会重新分配内存,所以必须控制在一个窗口中只调用一次
                {
                    // The whole array is passed together with its length. bIsSetPlayWnd is set
                    // after the call no matter what iRet is, so this login never repeats the call.
                    var iRet = nvs_setPlayWindow(nLoginID, playWnd, playWnd.Length);
                    Debug.Print($"nvs_setPlayWindow = {iRet}");
                    r.bIsSetPlayWnd = true;
                }

            }
        }

        /// <summary>
        /// 播放指定摄像头
        /// </summary>
        /// <param name="sIP"></param>
        /// <param name="nChannelID"></param>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        public static bool Play(string sIP, int nChannelID, IntPtr hWnd)
        {
            // An unknown IP returns false without throwing. Only a known server whose windows were
            // never set throws.
            if (glbDictHsIP2ID.ContainsKey(sIP))
            {
                HsServerLoginResult r = glbDictHsIP2ID[sIP];
                var nLoginID = r.nLoginID;
                if (!r.bIsSetPlayWnd)
                {
                    throw new Exception("请先调用SetPlayWnd函数");
                }
                var iRet = nvs_playVideoByDVR(nLoginID, nChannelID, hWnd);
                Debug.Print($"nvs_playVideoByDVR = {iRet}");
                return iRet;
            }
            return false;
        }

        /// <summary>
        /// 停止播放摄像头
        /// </summary>
        /// <param name="sIP"></param>
        /// <param name="nChannelID"></param>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        public static bool Stop(string sIP, int nChannelID, IntPtr hWnd)
        {
            // Stopping is addressed by window handle. nChannelID is not passed to the native call.
            if (glbDictHsIP2ID.ContainsKey(sIP))
            {
                HsServerLoginResult r = glbDictHsIP2ID[sIP];
                var nLoginID = r.nLoginID;
                var iRet = nvs_stopPlayVideoByDVR(nLoginID, hWnd);
                Debug.Print($"nvs_stopPlayVideoByDVR = {iRet}");
                return iRet;
            }
            return false;
        }

        /// <summary>
        /// Returns an empty list for an unknown IP. For a known IP, a zero address from the
        /// native call makes ParseData throw.
        /// </summary>
        public static ArrayList GetChannelList(string sIP)
        {
            int count = 0;
            if (glbDictHsIP2ID.ContainsKey(sIP))
            {
                HsServerLoginResult r = glbDictHsIP2ID[sIP];
                var nLoginID = r.nLoginID;
                // The return value is used as the address of a block of HSChannelInfo records, and
                // count is written through the ref parameter.
                var pCameraInfo = nvs_getCameraInfo(nLoginID, ref count);
                Debug.Print($"nvs_getCameraInfo = {count}");
                return ParseData(count, pCameraInfo, typeof(HSChannelInfo));
            }
            return new ArrayList();

        }
        /// <summary>
        /// 从内存中解析数据保存到集合中----万能函数
        /// </summary>
        /// <param name="nCount"></param>
        /// <param name="bts"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static ArrayList ParseData(int nCount, IntPtr bts, Type dataType)
        {
            // bts carries a native address. Zero is treated as having no data.
            if (IntPtr.Zero == bts)
            {
                throw new Exception("StreamPlayEngine4HS类的ParseData方法的参数bts为空");
            }
            else if (null == dataType)
            {
                throw new Exception("StreamPlayEngine4HS类的ParseData方法的参数dataType为空");
            }
            ArrayList items = new ArrayList();
            // An nCount of zero or less gives an empty list, not an error.
            if (0 < nCount)
            {
                int nSize = Marshal.SizeOf(dataType);
                var iOffSet = 0;
                for (int i = 0; i < nCount; i++)
                {
                    // Records are read back to back. With a 64-byte struct, item i starts at
                    // bts + 64*i, so item 2 starts at bts+128.
                    items.Add(Marshal.PtrToStructure(IntPtr.Add(bts, iOffSet), dataType));
                    iOffSet += nSize;
                }
            }
            return items;
        }

    }


}
