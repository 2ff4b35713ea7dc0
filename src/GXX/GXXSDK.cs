/*
 * Declares the native ARNET entry points used by GXXProxy as stdcall P/Invoke methods from one
 * library file. ARNET_Init must succeed before ARNET_Login, whose 64-bit handle is the first
 * argument of each session call until ARNET_LogOut. Label, north, location and PTZ calls all act
 * on that handle.
 */
using System;
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK.GXX
{
    #region SDK库定义
    /// <summary>
    /// 广迅讯SSDK库入库声明具体参考官方文档
    /// </summary>
    public class GXXSDK
    {
        /// <summary>
        /// The library is loaded at the first call into this class; if it cannot be found, that
        /// call throws DllNotFoundException.
        /// </summary>
        public const string DLLName = "Plugin\\GXXPlugin\\ARNET_SDK.dll";

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_Init(IntPtr pParam);

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_Cleanup();

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern int ARNET_GetLastError();

        /// <summary>
        /// The login struct goes by value and the device info by reference for the library to fill;
        /// GXXProxy passes null for both callbacks.
        /// </summary>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern long ARNET_Login(ARNET_LOGIN_INFO stLoginInfo, ref ARNET_DEVICE_INFO lpDeviceInfo,
                                              pfARSysStatusCallBack cbSysStatusCallBack, IntPtr pStatusUser,
                                              pfARInfoCallBack fMessageCallBack, IntPtr pMsgUser);

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_LogOut(long lLoginID);

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_LableEx_Add(long lLoginID, ref AR_LableEx pSei);

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_Lable_Delete(long lLoginID, int nLableID);

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_Lable_Center(long lLoginID, int nLableID);

        /// <summary>
        /// [In][Out] makes the marshaller copy the array elements back after the call, and pNum is
        /// passed by reference so the library can change it.
        /// </summary>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_Lable_Query(long lLoginID, [Out][In] AR_Lable[] pSei, ref int pNum);

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_LableEx_Query(long lLoginID, [Out][In] AR_LableEx[] pSei, ref int pNum);

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_Lable_QueryCount(long lLoginID, ref int pDeviceMaxCount, ref int pCount);

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_AR_SetNorth(long lLoginID, bool bAuto);

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_AR_SetLocation(long lLoginID, IntPtr pLocation);

        /// <summary>
        /// A delegate passed here has to stay referenced by the caller while it is registered, or
        /// the garbage collector may collect it.
        /// </summary>
        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_SetARLableExCallBack(long lLoginID, fARLableExCBFun ARLableCBFun, IntPtr pUser);

        [DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ARNET_PtzCtrl(long lLoginID, enPtzAction nPtzCmd, Byte nParam1, Byte nParam2);
    }

    #endregion
}
