/*
 * Declares status codes and callback signatures shared with native code. The uint-backed enum
 * numbers status events from 0 to 13. Each delegate fixes how native code calls a managed handler,
 * passing a login ID or handle, event data and the caller's pUser pointer back unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK.GXX
{
    /// <summary>
    /// Backed by uint so each value crosses to native code as a 32-bit unsigned number.
    /// </summary>
    public enum enStatusType : uint
    {
        STATUS_SD                  =0, //some exception  
        STATUS_LOGIN               =1,  //userlogin 
        STATUS_UPDATE              =2,  //deviceslogin
        STATUS_FORMAT_DISK		   =3,  //deviceformatdisk
        STATUS_CPU_MEM_INFO		   =4,  //TSystemStatus tStatus
        STATUS_PTZ_TRAJECTORY_INFO =5,
        STATUS_RECORD_DOWN		   =6,  //录像文件下载进度, pStatusInfo值为下载进度，0~100，100为下载完成.
        STATUS_REBOOT			   =7,  //重启是否成功， 0为成功.pStatusInfo为0表示成功, 否则为返回sock_error
        STATUS_REPAIR_DISK_FS      =8,  //开始修复磁盘文件系统, 完成后会返回 STATUS_FIX_DISK_DONE
        STATUS_PTZ_XYZOOM_SET	   =9,  //云台直接设置变倍 pStatusInfo为空
        STATUS_PTZ_ANGLE_INFO	   =10, //ptz angle info  tPTZAngle
        STATUS_PASSAGE_MODE_INFO   =11, //通行模式状态进度：0=自动，1=手工，
        STATUS_DOT1X_AUTHENTICATION =12,//8021X Authentication 0=sucess, others=error code .lLoginID=0  pStatusInfo=状态信息
        STATUS_MECHROUTE_TEST_OK	=13,//机械联动通道测试1=成功/0=失败
    }

    /// <summary>
    /// StdCall matches the marshaled function pointer to a native stdcall callback. A delegate
    /// handed to native code must stay referenced while it can still be called, or the garbage
    /// collector may reclaim it.
    /// </summary>
    [UnmanagedFunctionPointer( CallingConvention.StdCall )]
    public delegate void fARLableExCBFun( IntPtr handle, AR_OPERATION nOperation, IntPtr pSei, int nNum, IntPtr pUser );

    [UnmanagedFunctionPointer( CallingConvention.StdCall )]
    public delegate void fARParamCBFun( IntPtr handle, IntPtr pLable, IntPtr pUser );

    /// <summary>
    /// Has no UnmanagedFunctionPointer attribute, so marshaling uses the platform's default calling
    /// convention.
    /// </summary>
    public delegate void pfARInfoCallBack( long lLoginID, enAlarmType eAlarmType, byte lAlarmChannel, IntPtr pUser );

    [UnmanagedFunctionPointer( CallingConvention.StdCall )]
    public delegate void pfARSysStatusCallBack( long lLoginID, TSystemStatus tStatus, IntPtr pUser );
}
