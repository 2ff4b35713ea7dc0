using System;
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK.HK
{
    #region SDK库定义
    /// <summary>
    /// 海康SSDK库入库声明具体参考海康官文档
    /// </summary>
    public class HKSDK
    {
        /// <summary>
        /// 海康SDK库
        /// </summary>
        public const string DLLName = "PlugIn\\HKPlugin\\HCNetSDK.dll";

        /// <summary>
        /// 初始化海康SDK库
        /// </summary>
        /// <returns></returns>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_DVR_Init();

        /// <summary>
        ///释放海康SDK库
        /// </summary>
        /// <returns></returns>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_DVR_Cleanup();

        /// <summary>
        /// 登录海康SDK库
        /// </summary>
        /// <param name="sDVRIP"></param>
        /// <param name="wDVRPort"></param>
        /// <param name="sUserName"></param>
        /// <param name="sPassword"></param>
        /// <param name="lpDeviceInfo"></param>
        /// <returns></returns>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern int NET_DVR_Login_V30(string sDVRIP, UInt16 wDVRPort, string sUserName, string sPassword, out NET_DVR_DEVICEINFO_V30 lpDeviceInfo);

        /// <summary>
        /// 退出海康SDK库
        /// </summary>
        /// <param name="lUserID"></param>
        /// <returns></returns>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_DVR_Logout_V30(int lUserID);

        /// <summary>
        ///  标准协议数据传输的XML配置
        /// </summary>
        /// <param name="lUserID"></param>
        /// <param name="lpInputParam"></param>
        /// <param name="lpOutputParam"></param>
        /// <returns></returns>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_DVR_STDXMLConfig(int lUserID, ref NET_DVR_XML_CONFIG_INPUT lpInputParam , ref NET_DVR_XML_CONFIG_OUTPUT lpOutputParam);

        /// <summary>
        /// 众多操作的共用错误返回函数
        /// </summary>
        /// <returns></returns>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NET_DVR_GetLastError();

        /// <summary>
        /// 支持ISAPI设置该接口可以理解成ISAPI协议的接口
        /// </summary>
        /// <param name="lUserID"></param>
        /// <param name="dwCommand"></param>
        /// <param name="lpControlParam"></param>
        /// <returns></returns>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_DVR_STDControl(int lUserID, uint dwCommand, ref NET_DVR_STD_CONTROL lpControlParam);

        /// <summary>
        /// 设置设备参数
        /// </summary>
        /// <param name="lUserID"></param>
        /// <param name="dwCommand"></param>
        /// <param name="lChannel"></param>
        /// <param name="lpInBuffer"></param>
        /// <param name="dwInBufferSize"></param>
        /// <returns></returns>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_DVR_SetDVRConfig(int lUserID, uint dwCommand, int lChannel, IntPtr lpInBuffer, uint dwInBufferSize);

        /// <summary>
        /// 获取设备参数
        /// </summary>
        /// <param name="lUserID"></param>
        /// <param name="dwCommand"></param>
        /// <param name="lChannel"></param>
        /// <param name="lpOutBuffer"></param>
        /// <param name="dwOutBufferSize"></param>
        /// <param name="lpBytesReturned"></param>
        /// <returns></returns>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_DVR_GetDVRConfig(int lUserID, uint dwCommand, int lChannel, IntPtr lpOutBuffer, uint dwOutBufferSize, ref uint lpBytesReturned);
    }
    #endregion
}
