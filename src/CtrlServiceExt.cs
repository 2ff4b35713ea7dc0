/*
 * Declares the shapes shared with native code: marshaled structs for message, lock, preset,
 * cruise, patrol, decoder, record and server data, integer enums for commands, events, PTZ moves
 * and play states, and delegate types for callbacks. Data crosses the boundary in two ways.
 * Structs are copied field by field in their declared layout. Delegates are turned into function
 * pointers that native code calls with integers and raw pointers. Nothing here holds state or
 * needs a call order; correctness rests on sizes, packing and enum numbers matching the native
 * side.
 */
using System;
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK
{
    /// <summary>
    /// Fields are laid out in declaration order with natural alignment: 50 + 21 + 16 = 87 bytes of
    /// text push nPort to offset 88, sRemark starts at 112, and nSessionID ends the 196-byte
    /// record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct X_MSGINFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string sUri;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string sDeviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string sIPAdderss;
        public int nPort;
        public int nSSRC;
        public int nPlayType;
        public int nPlayMode;
        public int nRegisterWay;
        public int nStatusCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string sRemark;
        public int nSessionID; 
    }

    /// <summary>
    /// The explicit numbers are what cross into native calls, so a member must never be renumbered.
    /// Request codes do not line up with EventType replies: X_CMD_PRESETQUERY is 42, but
    /// EventType.PRESETQUERY is 43.
    /// </summary>
    public enum DEVCMD
    {
        X_CMD_CATALOG = 0,	// 请求目录
        X_CMD_DEVICEINFO = 1,	// 请求设备信息
        X_CMD_STATUS = 2,	// 请求设备状态
        X_CMD_SET_GUARD = 3,	// 设置布放状态
        X_CMD_RESET_GUARD = 4,	// 设置撤防状态
        X_CMD_RESET_ALARM = 5,	// 复位报警
        X_CMD_TELEBOOT = 6,	// 远程启动
        X_CMD_GATEWAYSETTING = 7,	// 服务状态设置
        X_CMD_GATEWAYINFO = 8,	// 服务状态查询
        X_CMD_CATALOGSETTING = 9,	// 通道信息设置
        X_CMD_SNAPSHOT = 10,	// 抓拍图像
        X_CMD_FTPSETTING = 11, // FTP设置
        X_CMD_FTPINFO = 12, // FTP查询
        X_CMD_NETWORKSETTING = 13, // 网络设置
        X_CMD_NETWORKINFO = 14, // 网络查询
        X_CMD_ALARMSETTING = 15, // 报警设置
        X_CMD_ALARMINFO = 16, // 报警查询
        X_CMD_STORAGESCHEMASETTING = 17,//存储计划设置
        X_CMD_STORAGESCHEMAINFO = 18,//存储计划查询
        X_CMD_AUDIOENCODERSETTING = 19, //音频编码设置
        X_CMD_AUDIOENCODERINFO = 20, //音频编码查询
        X_CMD_VIDEOENCODERSETTING = 21, //视频编码设置
        X_CMD_VIDEOENCODERINFO = 22, //视频编码查询
        X_CMD_TIMECONFIGSETTING = 23, //时间设置
        X_CMD_TIMECONFIGINFO = 24,//时间查询
        X_CMD_TEXTSETTING = 25, //视频叠加设置
        X_CMD_TEXTINFO = 26, //视频叠加查询
        X_CMD_MAKEIFRAME = 27, // 请求I帧
        X_CMD_LOCKRECORD = 28,  // 锁定录像
        X_CMD_UNLOCKRECORD = 29,  // 解锁录像
        X_CMD_LOCKPTZ = 30,  // 锁定PTZ
        X_CMD_UNLOCKPTZ = 31,  // 解锁PTZ
        X_CMD_LOCKUSERINFO = 32,  // PTZ锁定人信息
        X_CMD_AUTOPTZCMD = 33,	// 自动控制PTZ
        X_CMD_AUTOPTZQUERY = 34,	// 自动控制PTZ查询
        X_CMD_CATALOG_SUBSCRIBE = 35,	// 请求目录订阅
        X_CMD_CONNECT_STATUS = 36,	// 设备连接状态查询
        X_CMD_DISK_STATUS = 37,	// 设备状态
        X_CMD_ALARM_SUBSCRIBE = 38,	// 请求报警订阅
        X_CMD_STATUS_MANAGER = 39,	// 服务器状态
        X_CMD_MONITOR_STATUS = 40,	// 同屏状态
        X_CMD_DECODER_STATUS = 41,	// 解码器状态
        X_CMD_PRESETQUERY = 42, //请求预置位查询
        X_CMD_CRUISEQUERY = 43, //请求巡航轨迹查询
        X_CMD_ISLOCKQUERY = 44, //请求锁状态查询
        X_CMD_ISCRUISEQUERY = 45, //请求巡航轨迹查询状态
        X_CMD_MATRIX_PATROL_QUERY = 46, // 请求矩阵轮巡查询
        X_CMD_ALARM_TEST =47,           // 请求报警联动测试
    };

    /// <summary>
    /// Only REGISTER is numbered explicitly and each later member is the previous one plus one, so
    /// ERROR_MESSAGE is 49. Inserting or reordering a member shifts every code after it and breaks
    /// matching with native event codes.
    /// </summary>
    public enum EventType
    {
        REGISTER = 0,	// REGISTER请求 
        KEEPALIVE,	// KEEPALIVE请求 
        CATALOG,// Query:返回目录
        CATALOG_END,	// Query:返回目录结束
        INVITE,// 开启AV流
        MEDIASTATUS,	// 回放结束
        BYE, // 关闭AV流
        DEVICEINFO,	// Query:返回设备信息 
        DEVICESTATUS,	// Query:返回设备状态 
        ALARM,// Notify:设备报警
        SUBSCRIBE,	// 通道目录状态订阅
        NOTIFY_CATALOG,	// 通道目录状态订阅推送
        NOTIFY_ALARM,	// 设备报警订阅推送
        RECORDINFO, //查询录像回复
        GATEWAYSETTING,  // 设置服务器配置信息
        GATEWAYINFO,	// 返回服务器配置信息
        CATALOGSETTING,	// 通道信息设置
        SNAPSHOT,	// 抓拍图
        FTPSETTING,	// 设置FTP配置
        FTPINFO,	// 返回FTP配置
        NETWORKSETTING,	// 设置网络配置
        NETWORKINFO,	// 返回网络配置
        ALARMSETTING,	// 设置报警配置
        ALARMPARAINFO,	// 返回报警配置
        DISPLAYSETTING,	// 设置录像配置
        DISPLAYINFO,	// 返回录像配置
        STORAGESCHEMASETTING,	// 设置存储策略配置
        STORAGESCHEMAINFO,	// 返回存储策略配置
        AUDIOENCODERSETTING,	// 设置音频编码配置
        AUDIOENCODERINFO,	// 返回音频编码配置
        VIDEOENCODERSETTING,	// 设置视频编码配置
        VIDEOENCODERINFO,	// 返回视频编码配置
        TIMECONFIGSETTING,	// 设置时间配置
        TIMECONFIGINFO,	// 返回时间配置
        TEXTSETTING,	// 叠加设置
        TEXTINFO,	// 叠加返回
        LOCKUSERINFO,	// 返回锁定人信息
        AUTOPTZQUERY, // 巡航查询
        CONNECTSTATUS,	// 返回连接状态
        DISKSTATUS,	// 返回磁盘状态    
        SERVERSTATUS,	//返回服务器状态
        MONITORSTATUS,	// 返回监视器状态
        DECODERSTATUS,	// 返回解码器状态
        PRESETQUERY,   //返回预置位查询回复
        CRUISEQUERY,     //返回巡航轨迹查询回复
        ISLOCKQUERY,  //返回锁状态查询回复
        ISCRUISEQUERY,   //返回巡航轨迹查询状态回复
        MATRIXPATROL, // 返回矩阵轮巡查询
        MESSAGE_SHOW,  // 报警联动调用
        ERROR_MESSAGE, // SDK返回错误
     }

    /// <summary>
    /// Implicit numbering runs from X_PTZSTOP = 0 to X_PTZUNLOCK = 21, so the order of members is
    /// the wire value.
    /// </summary>
    public enum PTZCMD
    {
        X_PTZSTOP = 0,
        X_PTZUP,
        X_PTZDOWN,
        X_PTZLEFT,
        X_PTZRIGHT,
        X_PTZFOCUS_IN,
        X_PTZFOCUS_OUT,
        X_PTZIRIS_IN,
        X_PTZIRIS_OUT,
        X_PTZZOOM_IN,
        X_PTZZOOM_OUT,
        X_PTZIOSTOP,
        X_PTZSET,
        X_PTZGOTO,
        X_PTZDELETE,
        X_CRUISESET,
        X_CRUISEDELETE,
        X_CRUISESPEEDSET,
        X_CRUISETIMESET,
        X_CRUISEGOTO,
        X_PTZLOCK,
        X_PTZUNLOCK,
    };

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct X_MONITORSTATUS
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szMonitroID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szCameraID;
    }

    /// <summary>
    /// ByValArray embeds the monitors inline, so the array must be exactly MAX_MONITOR_NUM long
    /// when the struct is marshaled to native memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct X_DECODERSTATUS
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PTZControlEngine3.MAX_MONITOR_NUM)]
        public X_MONITORSTATUS[] szMonitorStatus;
    }

    /// <summary>
    /// 21 + 21 + 256 = 298 bytes of text are padded to 300 for nTime. szPtzCmd then ends at 329,
    /// which pads nValue to 332, for a 340-byte record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct X_LOCKINFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szDeviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szUserID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szFileName;
        public int nTime;
        public int nPriority;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szPtzCmd;
        public int nValue;
        public int nIdleTime;
    }

    /// <summary>
    /// Pack = 1 removes padding, so nPoseIndex sits directly after 21 + 1024 = 1045 bytes of text.
    /// The default packing would move it to 1048 and misread every later field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct X_PRESETINFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szDeviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szPoseName;
        public int nPoseIndex;
        public int nTotal;
        public int nPresent;
    };

    /// <summary>
    /// Unlike X_PRESETINFO this uses default packing, so nCruiseGroup is padded from 1045 to offset
    /// 1048 and szCruiseName starts at 1052.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct X_CRUISEGROUP_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szDeviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szCruisePoint;
        public int nCruiseGroup;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCruiseName;
        public int nTotal;
        public int nPresent;
    };

    /// <summary>
    /// With Pack = 1, nPatrolTime is at offset 21 + 128 + 128 = 277 instead of the aligned 280.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct X_MATRIXPATROL
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szEnable;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szMatrixPlan;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCameraGroup;
        public int nPatrolTime;
    };

    /// <summary>
    /// X_PLAY_NORMAL takes the implicit value 5.
    /// </summary>
    public enum PLAYTYPE
    {
        X_PLAY_CLOSE = 0, 	//关闭视频播放状态.
        X_PLAY_PAUSE,	//暂停视频播放.
        X_PLAY_START, 	//开始视频播放.
        X_PLAY_FAST,	//快速播放视频.
        X_PLAY_SLOW,	//慢速播放视频.
        X_PLAY_NORMAL
    }

    public struct VisPTZUserInfo
    {
        public int UserID;
        public int Right;   // 0 不锁定；1锁定控制，2锁定监看
    };

    // 写回调日志
    public delegate void ControlResultReporter(string sReport);
    /// <summary>
    /// result is typed only as Object, so a handler must cast it according to eventType.
    /// </summary>
    public delegate void StreamPlayCallBackDelegate(EventType eventType, Object result);

    /// <summary>
    /// Native code calls this with StdCall. strMessage is a raw buffer and nLength bounds how much
    /// of it may be read, for example by copying it with Marshal methods. A delegate handed to
    /// native code must stay referenced from managed code for as long as native code may call it,
    /// or the garbage collector can reclaim it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void CtrlServiceCallBackEventHandler(
      int MessageID,
      int SubMessageID,
      IntPtr strMessage,
      int nLength
    );

    public struct FRAME_INFO_D
    {
        public int nWidth;
        public int nHeight;
        public int nStamp;
        public int nType;
        public int nFrameRate;
    }

    // 解码回调 PlayCtrl.dll
    public delegate void LPDecCBFun(int nPort, IntPtr pBuf, int nSize, IntPtr pFrameInfo,int nCameraID);

    // 播放回调 PlayCtrs.dll
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void LPDrawCBFun(int lRealHandle, IntPtr hDc, int nCameraID);

    // 取视频头码流(XM3不需要)
    public delegate void LPVedioHeadStreamCBFun(IntPtr pBuf, int nSizeint,int nCameraID);

    /// <summary>
    /// Offsets with default alignment: nType is at 24 after the padded 21-byte ID, szFileName spans
    /// 28–283, the two 20-byte time buffers hold at most 19 characters each, and nSize and nSeqNum
    /// sit at 324 and 328.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct X_RECORDINFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szDeviceID;
        public int nType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szFileName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string szStartTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string szEndTime;
        public int nSize;
        public int nSeqNum;
    } ;

    public struct RequestStreamState
    {
        public int nCameraId;//相机Id
    }

    /// <summary>
    /// cameraName is an inline 50-character buffer, so at most 49 characters are kept after
    /// marshaling.
    /// </summary>
    public struct HSChannelInfo
    {
        public int cameraId;//相机Id
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string cameraName;//相机名称
    }

    public enum StreamType
    {
        /// <summary>
        /// 流头
        /// </summary>
        StreamHead,
        /// <summary>
        /// 流体
        /// </summary>
        StreamBody
    }

    /// <summary>
    /// sStreamServerIP keeps at most 19 characters, since the last slot of the 20-character buffer
    /// holds the terminator.
    /// </summary>
    public struct StreamServerWorkState
    {
        public int ChannelLoad;//已占用通道数
        public int MonitorLoad;//已占用同屏信息数
        public int SendLoad;//已占用发送个数
        public int MaxSendCount;//最大发送数
        public int MaxChannel;//最大支持的通道数
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string sStreamServerIP;
    }

    /// <summary>
    /// Without UnmanagedFunctionPointer the platform default calling convention applies, and the
    /// bool return marshals by default as a 4-byte Win32 BOOL. pUserName and pPass are raw pointers
    /// that must be read or written through Marshal.
    /// </summary>
    public delegate bool HsUserCallBack(IntPtr pUserName, IntPtr pPass, bool bGetUser);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void PlayResultCallBack(int nCamera, int nResutl);

    public delegate void DVRNoticeCallBack(int nCameraID, int nErr);

    /// <summary>
    /// streamType tells the handler whether pBuf holds a stream head or a body chunk, using the two
    /// StreamType values.
    /// </summary>
    public delegate void RealStreamHandler(IntPtr pBuf, int nSizeint, int nCameraID, StreamType streamType);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void IndexNoticeCallBack(int nUserID, int nChangeType, int nLimitTime);

    public delegate void NoticeSwitchedCallBack(int nUserID, int priorCameraID, int cameraID, IntPtr pDes);
}
