/*
 * Wraps the native streaming-playback library named by cnsDllName in static and instance methods,
 * and exposes its callbacks as public delegate fields that the host program fills in.
 * Connect2Server selects the library type, initializes the environment and registers with the
 * index service. It then hands the library private forwarding functions; each forwarder checks its
 * matching public field for null and calls it. Play and its async variants start a camera on a
 * window handle and report the final code through AsyncNoticeCallBack, while stop, record, capture
 * and sound calls pass straight through. A static table maps result codes to descriptions for
 * GetErrorMessage.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System;
using System.Collections.Generic;
using DorriRo.Log;
namespace DorriRo.Video.SDK
{
    /// <summary>
    /// All fields here are static, so every instance shares the same connection, callbacks and
    /// decode flag; instances exist only to reach the non-static Play, PlayAsync, StopPlay,
    /// StopPlayAsync and GetErrorMessage methods.
    /// </summary>
    public class StreamPlayEngine
    {
        /// <summary>
        /// Called through PlayResultCallBackFun with the camera number and the library's result
        /// code; an exception it throws is caught there and written to debug output rather than
        /// reaching the native caller.
        /// </summary>
        public static PlayResultCallBack startPlay; //播放开始回调  0:开始 1-n：错误代码
        public static IndexNoticeCallBack indexCallBack; //索引服务变更回调
        public static DVRNoticeCallBack dvrNoticeCallBack; //设备发生改变时的回调
        /// <summary>
        /// No native callback reaches this field: Play invokes it itself, on whatever thread ran
        /// Play, with the channel and the final result after any retry.
        /// </summary>
        public static DVRNoticeCallBack AsyncNoticeCallBack;
        /// <summary>
        /// Receives each decoded frame after RealDecodeCallBack has run for it, because
        /// RealDecodeCallBackFun calls the internal handler first and StandardDecCBFun second.
        /// </summary>
        public static LPDecCBFun glbLPDecCBFun; //用于SDK标准对外的视频解码回调函数变量定义
        /// <summary>
        /// One handler serves both registered stream callbacks; the fourth argument,
        /// StreamType.StreamHead or StreamType.StreamBody, tells which native callback delivered
        /// the buffer.
        /// </summary>
        public static RealStreamHandler glbRealStreamCallBack;//用于SDK标准对外的视频码流回调函数
        /// <summary>
        /// Asked by HsUserCallBackFun to fill the user name and password buffers; while it is null
        /// the native side gets false.
        /// </summary>
        public static HsUserCallBack glbHsUserCallBack;//用于SDK标准对外的获取华三用户名及密码的回调
        public static NoticeSwitchedCallBack noticeSwitchedCallBack; //视频切换通知回调函数
        /// <summary>
        /// Reached through StandardDrawCBFun with the play handle, device context and camera number
        /// for each draw.
        /// </summary>
        public static LPDrawCBFun glbLPDrawCBFun;
        public static LPDecCBFun RealDecodeCallBack; //用于C#内部的视频解码回调函数变量定义
        /// <summary>
        /// Read at every Play call to choose the decode flag for nvs_playVideo2, so changing it
        /// affects only later calls; the -41 retry in Play does not use it.
        /// </summary>
        public static bool bUseDecode = false;    //是否采用解码
        //以下定义流媒体请求播放视频返回值
        private const int XY_REQ_PLAY_SUCCESS = 1;	//播放成功(已存在播放对象)
        /// <summary>
        /// Request-stage codes run from 1 down to -9; 1 reports success with an existing play
        /// object and is distinct from XY_PLAY_SUCCESS, which is 0.
        /// </summary>
        private const int XY_REQ_FAIL_GET_ADAPTER = -1; //获取村流媒体失败
        private const int XY_REQ_USED_WINDOW = -2;		//窗口已被占用，播放失败
        private const int XY_REQ_UNCONTROL_DVR = -3;	//流媒体不控制该DVR
        private const int XY_REQ_NOT_FIND_CHANNEL = -4; //流媒体控制DVR但找不到该镜头
        private const int XY_REQ_OVER_MAXLINK = -5;	 //客户端连接数已满
        private const int XY_REQ_STREAM_NORIGHT = -6;//流媒体还未授权
        private const int XY_REQ_DVR_NOT_CONNECT = -7;	//流媒体未连接DVR
        private const int XY_REQ_ERR_VIDEOPROCESS = -8; //流媒体请求视频出错
        private const int XY_REQ_NOT_RECEIVE_DATA = -9; //流媒体未接收到数据

        //以下定义播放控件返货值
        private const int XY_PLAY_SUCCESS = 0;
        /// <summary>
        /// Player and plug-in codes continue from -10 to -23; -24 is defined further down among the
        /// request-stream codes.
        /// </summary>
        private const int XY_PLAY_FAIL_GET_PORT = -10; //获取播放端口失败
        private const int XY_PLAY_NULL_HEADDATA = -11; //WAITFORHEAD超时或发生异常
        private const int XY_PLAY_FAIL_PLUGIN_INIT = -12; //调用PlugIn失败
        private const int XY_PLAY_FAIL_PLUGIN_PLAY = -13; //调用PlugIn播放失败
        private const int XY_FAIL_DISCONNECT_INDEX = -14; //与索引服务断开
        private const int XY_FAIL_DISCONNECT_STREAM = -15; //与流媒体服务断开
        private const int XY_REQ_STREAM_UNREGISTER = -16;  //未向被分配的流媒体注册
        private const int XY_REQ_FAIL_GET_PLAYOBJ = -17; //流媒体播放失败
        private const int XY_REQ_ERROR_GET_PLAYOBJ = -18; //流媒体播放异常
        private const int XY_REQ_FAIL_ASKFOR_STREAM = -19; //流媒体通讯失败
        private const int XY_REQ_INDEX_UNREGISTER = -20;  //未向索引注册<需要制认>
        private const int XY_REQ_UNSET_CALLBACK = -21;	//未设置回调函数
        private const int XY_REQ_UNSET_STDCALLBACK = -22; //标准回调函数未设置		
        private const int XY_PLAY_HUSAN_FAIL = -23; //华三播放失败

        //解码卡播放时返回值
        private const int XY_PLAY_ERR_CARD_OPENSTREAM = -26; //调用OpenStream失败 
        private const int XY_PLAY_FAIL_CARD_PLAY = -27; //调用Play失败
        private const int XY_REQ_USED_DECODE_CHANNEL = -28; //解码通道已被占用
        private const int XY_RECORD_WRITEHEAD_FAILURE = -29;//写入头数据失败
        private const int XY_FAIL_PLAYLIB_OBECT = -30; //视频播放组件对象没有调用StartPlay接口
        /// <summary>
        /// -40 marks a re-request made by the library itself; this class only lists it in the
        /// description table.
        /// </summary>
        private const int XY_REQ_RE_PLAY = -40;//前端设备未传回数据流，客户端执行重新请求播放

        /// <summary>
        /// The only code this class reacts to: when Play sees -41 it stops the window and calls
        /// nvs_playVideo2 once more.
        /// </summary>
        private const int XY_FAIL_NOTFOUND_DVRINFO = -41;//找不到通道的DVR信息
        //其他返回值
        private const int XY_CLIENT_NOTREG_STREAM = -42;	//客户端未向流媒体注册
        private const int XY_REQ_FAIL_VIS = -43;	//请求VIS失败
        private const int XY_PLAY_INPUT_FULL_STREAM = -44;//流媒体输入源已满
        private const int XY_PLAY_OUTPUT_FULL_STREAM = -45;	//流媒体输出已满

        //以下为请求码流专用接口新增返回值
        private const int XY_PLAY_NOTIN_DVR =                -180; //传入镜头所属的DVR不存在
        private const int XY_PLAY_NOTFIND_STREAM =           -181; //没有找到关联流媒体
        private const int XY_REQ_FULL_STREAM =               -182; //对应流媒体已超负荷，链接已满
        private const int XY_PLAY_NOTONLINE_STREAM =         -183;//没有在线的级联流媒体
        private const int XY_REQ_CHANGEVIS_FAIL =            -184;//请求切换VIS失败
        private const int XY_REQ_STREAM_OUTTIME =            -185; //请求流媒体超时
        private const int XY_REQ_BUSY_PLAY =                 -24;//视频切换过于频繁，请稍候...
        private const int XY_REQ_GETDEVICEINFO_FAIL =        -190; //镜头关联DVR存在但获取设备信息失败
        private const int XY_REQ_GETCODE_ERROR =             -191; //获取镜头统一编码异常,取消播放
        private const int XY_REQ_GETHSUSERINFO_FAIL = -192;//获取华三用户信息失败


        //以下为级联过程中报错返回值
        //1001	连接NVR失败
        private const int XY_STLIB_CONNECTSOURCE_ERROR = 1001;
        //1002	从NVR取流失败
        private const int XY_STLIB_CAPTURESTREAM_ERROR = 1002;
        //1003	连接客户端失败
        private const int XY_STLIB_CONNECTSEND_ERROR = 1003;
        //1004	发送数据头失败
        private const int XY_STLIB_SENDHEAD_ERROR = 1004;
        //1005	发送数据流失败
        private const int XY_STLIB_SENDBODY_ERROR = 1005;

        //1006	客户端不存在
        private const int XY_STLIB_NOSENDBASE_ERROR = 1006;
        //1007	缓冲管理对象不存在
        private const int XY_STLIB_GETVIDEOBUFFER_ERROR = 1007;

        //1008	获取派发线程失败
        private const int XY_STLIB_GETDISPACTTHEAD_ERROR = 1008;
        //1009	无此连接对象
        private const int XY_STLIB_NOCONNECTSOURCE_ERROR = 1009;

        //报错断开信息类型
        //2发送断开命令
        private const int XY_STLIB_SENDDISCONNECT = 2;
        //4接收断开命令
        private const int XY_STLIB_SOURCEDISCONNECT = 4;
        //5接收中断，出现异常
        private const int XY_STLIB_SOURCERECONNECT = 5;
        //-401设备不在线
        private const int XY_STLIB_DEVICEERROR = -401;

        /// <summary>
        /// Every DllImport in the class names this file and uses the Cdecl convention, so all entry
        /// points must come from one library that exports them as cdecl.
        /// </summary>
        internal const string cnsDllName = "XSStreamPlayLib.dll";

        [DllImport(cnsDllName, EntryPoint = "nvs_controlCameraSound", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_controlCameraSound(int nCameraID, bool bOpenSound);

        [DllImport(cnsDllName, EntryPoint = "nvs_SetHsCallBack", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_SetHsCallBack(HsUserCallBack callback);

		/// <summary>
		/// With no CharSet given, string parameters here and in the other imports are marshalled as
		/// ANSI strings; nPort is an unsigned 16-bit value and connectType a single byte.
		/// </summary>
		[DllImport(cnsDllName, EntryPoint = "nvs_initEnviroment", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool nvs_initEnviroment(string pAddress, ushort nPort, int nRight, byte connectType);
        [DllImport(cnsDllName, EntryPoint = "nvs_cleanEnviroment", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_cleanEnviroment();
        /// <summary>
        /// Public imports like this one are called by the host directly, with no managed wrapper in
        /// this class.
        /// </summary>
        [DllImport(cnsDllName, EntryPoint = "nvs_setPlayWindow", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nvs_setPlayWindow(IntPtr[] palyWindow, int nMaxCount);
        [DllImport(cnsDllName, EntryPoint = "nvs_InitHSServer", CallingConvention = CallingConvention.Cdecl)]
		public static extern bool nvs_InitHSServer(string strIP, int nPort);
        [DllImport(cnsDllName, EntryPoint = "nvs_selectLib", CallingConvention = CallingConvention.Cdecl)]
        public static extern void nvs_selectLib(Byte bType);
        /// <summary>
        /// Connect2Server calls this only after nvs_initEnviroment has succeeded, and throws if it
        /// returns false.
        /// </summary>
        [DllImport(cnsDllName, EntryPoint = "nvs_registerOnIndex", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_registerOnIndex();
        [DllImport(cnsDllName, EntryPoint = "nvs_setPlayModel", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_setPlayModel(Int32 nPlayModel);
        [DllImport(cnsDllName, EntryPoint = "nvs_setRealPlayCallBack", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_setRealPlayCallBack(PlayResultCallBack callBack);
        /// <summary>
        /// The head and body setters share the LPVedioHeadStreamCBFun delegate type, so one
        /// signature serves both stream parts.
        /// </summary>
        [DllImport(cnsDllName, EntryPoint = "nvs_SetVedioHeadStreamCallBack", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_SetVedioHeadStreamCallBack(Video.SDK.LPVedioHeadStreamCBFun pFun);
        [DllImport(cnsDllName, EntryPoint = "nvs_SetVedioBodyStreamCallBack", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_SetVedioBodyStreamCallBack(Video.SDK.LPVedioHeadStreamCBFun pFun);
	    [DllImport(cnsDllName, EntryPoint = "nvs_startRecord", CallingConvention = CallingConvention.Cdecl)]
		private static extern int nvs_startRecord(Int32 nCameraID, string sFileName);

		[DllImport(cnsDllName, EntryPoint = "nvs_stopRecord", CallingConvention = CallingConvention.Cdecl)]
		private static extern int nvs_stopRecord(Int32 nCameraID);
        [DllImport(cnsDllName, EntryPoint = "nvs_setDVRNoticeCallBack", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_setDVRNoticeCallBack(Video.SDK.DVRNoticeCallBack pFun);
        [DllImport(cnsDllName, EntryPoint = "nvs_clientNotice", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool nvs_clientNotice();
        [DllImport(cnsDllName, EntryPoint = "nvs_setIndexNoticeCallBack", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_setIndexNoticeCallBack(Video.SDK.IndexNoticeCallBack pFun);
        [DllImport(cnsDllName, EntryPoint = "nvs_setNoticeSwitchedCallBack", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_setNoticeSwitchedCallBack(Video.SDK.NoticeSwitchedCallBack pFun);
		[DllImport(cnsDllName, EntryPoint = "nvs_capturePictureEx", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool nvs_capturePictureEx(Int32 nCameraID, string sFileName);
		[DllImport(cnsDllName, EntryPoint = "nvs_playVideo", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 nvs_playVideo(Int32 nCameraID, IntPtr hWnd, bool bUseDecode);
        [DllImport(cnsDllName, EntryPoint = "nvs_playVideo2", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 nvs_playVideo2(Int32 nCameraID, IntPtr hWnd, bool bUseDecode, bool bIsExternal);
        [DllImport(cnsDllName, EntryPoint = "nvs_setRealDecodeCallBack", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_setRealDecodeCallBack(LPDecCBFun pFun);
        /// <summary>
        /// Both Play overloads and StopPlay pass -1 for nCardIndex, leaving the window handle and
        /// camera number to identify the playback.
        /// </summary>
        [DllImport(cnsDllName, EntryPoint = "nvs_stopPlayVideo", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_stopPlayVideo(IntPtr hWnd, Int32 nCardIndex, Int32 nCameraID);
        [DllImport(cnsDllName, EntryPoint = "nvs_stopPlayByCameraID", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_stopPlayByCameraID(int nCameraID);
        [DllImport(cnsDllName, EntryPoint = "nvs_stopAll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_stopAll();
        [DllImport(cnsDllName, EntryPoint = "nvs_reSetDDrawDevice", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_reSetDDrawDevice(int nCameraID);
		[DllImport(cnsDllName, EntryPoint = "nvs_getCompress", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool nvs_getCompress(int nCameraID, StringBuilder lpOutBuffer);
        [DllImport(cnsDllName, EntryPoint = "nvs_setVideoEffect", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool nvs_setVideoEffect(int nCameraID, int dwBrightValue, int dwContrastValue, int dwSaturationValue, int dwHueValue);
        [DllImport(cnsDllName, EntryPoint = "nvs_getVideoEffect", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool nvs_getVideoEffect(int nCameraID, out int pBrightValue, out int pContrastValue, out int pSaturationValue, out int pHueValue);
        [DllImport(cnsDllName, EntryPoint = "nvs_getStreamServerWorkState", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nvs_getStreamServerWorkState(int CameraID, int nCameraCount, out int outSize);
        [DllImport(cnsDllName, EntryPoint = "nvs_getStreamServerIP", CallingConvention = CallingConvention.Cdecl)]
        public static extern RequestStreamState nvs_getStreamServerIP(int nCameraID);

        [DllImport(cnsDllName, EntryPoint = "nvs_SetExternalClient", CallingConvention = CallingConvention.Cdecl)]
        public static extern void nvs_SetExternalClient(bool bIsExternal);

        //设置用户编号，战区编号
        [DllImport(cnsDllName, EntryPoint = "nvs_SetUserIDandOrgID", CallingConvention = CallingConvention.Cdecl)]
        public static extern void nvs_SetUserIDandOrgID(int nUserID, int OrgID);
        [DllImport(cnsDllName, EntryPoint = "nvs_SetDrawFun", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nvs_SetDrawFun(LPDrawCBFun pFun);
        [DllImport(cnsDllName, EntryPoint = "nvs_GetErrorMessage", CallingConvention = CallingConvention.Cdecl)]
        private static extern string nvs_GetErrorMessage(int nErrorCode);

        /// <summary>
        /// These fields keep each delegate handed to the library reachable; without them the
        /// garbage collector could reclaim a delegate while native code still holds its function
        /// pointer, and the next callback would jump into freed memory.
        /// </summary>
        private static PlayResultCallBack _playCallBack;
        private static IndexNoticeCallBack _indexCallBack;
        private static DVRNoticeCallBack _dvrNoticeCallBack;
        private static LPVedioHeadStreamCBFun _bodyStreamCallBack;
        private static LPVedioHeadStreamCBFun _headStreamCallBack;
        private static NoticeSwitchedCallBack _noticeSwitchedCallBack; //视频切换回调
        private static LPDrawCBFun _glbLPDrawCBFun;
        private static LPDecCBFun _realDecodeCallBack; //用于C#内部的视频解码回调函数变量定义
        private static HsUserCallBack _hsUserCallBack; //华三用户信息回调
        /// <summary>
        /// Passed as a byte to nvs_selectLib by Connect2Server; it stays 0 unless SetServerType
        /// runs first, and the byte cast keeps only the low 8 bits, so 256 becomes 0.
        /// </summary>
        private static int glbServerType = 0; //服务类型

        #region 故障码对照表初始化
        //故障码对照表
        public static Dictionary<int, string> glbDictFaultCode2Desc = new Dictionary<int, string>();
        #endregion

        /// <summary>
        /// Runs once before the first use of the class and fills the shared table; Dictionary.Add
        /// throws on a repeated key, so adding a code already present would make the type
        /// initializer fail and every later use of StreamPlayEngine throw
        /// TypeInitializationException.
        /// </summary>
        static StreamPlayEngine()
        {
            // int.MaxValue holds the generic unknown-error text, but GetErrorMessage returns it
            // only when asked for int.MaxValue itself; other missing codes yield an empty string.
            glbDictFaultCode2Desc.Add(int.MaxValue, "未知错误");
            glbDictFaultCode2Desc.Add(XY_REQ_PLAY_SUCCESS, "传入的镜头已存在播放对象，直接调用Plugin播放成功，头数据已经到达，播放速度快");
            glbDictFaultCode2Desc.Add(XY_REQ_FAIL_GET_ADAPTER, "获取流媒体适配器失败");
            glbDictFaultCode2Desc.Add(XY_REQ_USED_WINDOW, "传入窗体已被占用，播放失败");
            glbDictFaultCode2Desc.Add(XY_REQ_UNCONTROL_DVR, "当前流媒体服务不控制这个硬盘录像机");
            glbDictFaultCode2Desc.Add(XY_REQ_NOT_FIND_CHANNEL, "当前流媒体服务控制这个硬盘录像机但没有找到相应通道");
            glbDictFaultCode2Desc.Add(XY_REQ_OVER_MAXLINK, "流媒体最大负载客户端数已满");
            glbDictFaultCode2Desc.Add(XY_REQ_STREAM_NORIGHT, "流媒体服务还没有授权");
            glbDictFaultCode2Desc.Add(XY_REQ_DVR_NOT_CONNECT, "流媒体服务与硬盘录像机还没连接好");
            glbDictFaultCode2Desc.Add(XY_REQ_ERR_VIDEOPROCESS, "视频播放对象向流媒体请求视频异常");
            glbDictFaultCode2Desc.Add(XY_REQ_NOT_RECEIVE_DATA, "请求视频成功但未收到头数据");
            glbDictFaultCode2Desc.Add(XY_PLAY_SUCCESS, "播放成功");
            glbDictFaultCode2Desc.Add(XY_PLAY_FAIL_GET_PORT, "获取播放端口失败");
            glbDictFaultCode2Desc.Add(XY_PLAY_NULL_HEADDATA, "头数据为空");
            glbDictFaultCode2Desc.Add(XY_PLAY_FAIL_PLUGIN_INIT, "初始化PlugIn失败");
            glbDictFaultCode2Desc.Add(XY_PLAY_FAIL_PLUGIN_PLAY, "调用PlugIn播放视频失败");
            glbDictFaultCode2Desc.Add(XY_FAIL_DISCONNECT_INDEX, "与索引服务网络断开了");
            glbDictFaultCode2Desc.Add(XY_FAIL_DISCONNECT_STREAM, "与流媒体服务的连接断开了");
            glbDictFaultCode2Desc.Add(XY_REQ_STREAM_UNREGISTER, "未向被索引分配的流媒体注册或注册失败");
            glbDictFaultCode2Desc.Add(XY_REQ_FAIL_GET_PLAYOBJ, "获取播放对象失败");
            glbDictFaultCode2Desc.Add(XY_REQ_ERROR_GET_PLAYOBJ, "NVSStreamManager::playVideo4ICE播放异常");
            glbDictFaultCode2Desc.Add(XY_REQ_FAIL_ASKFOR_STREAM, "请示流媒体对象失败");
            glbDictFaultCode2Desc.Add(XY_REQ_INDEX_UNREGISTER, "未向索引服务注册");
            glbDictFaultCode2Desc.Add(XY_REQ_UNSET_CALLBACK, "回调函数未设置");
            glbDictFaultCode2Desc.Add(XY_REQ_UNSET_STDCALLBACK, "标准流回调函数未设置");
            glbDictFaultCode2Desc.Add(XY_PLAY_HUSAN_FAIL, "未向流媒体注册");
            glbDictFaultCode2Desc.Add(XY_PLAY_ERR_CARD_OPENSTREAM, "打开解码卡流播放端口失败");
            glbDictFaultCode2Desc.Add(XY_PLAY_FAIL_CARD_PLAY, "硬解播放失败");
            glbDictFaultCode2Desc.Add(XY_REQ_USED_DECODE_CHANNEL, "传入解码通道已被占用，播放失败");
            glbDictFaultCode2Desc.Add(XY_RECORD_WRITEHEAD_FAILURE, "集中存储录像写入头数据失败");
            glbDictFaultCode2Desc.Add(XY_FAIL_PLAYLIB_OBECT, "没有调用");
            glbDictFaultCode2Desc.Add(XY_REQ_RE_PLAY, "前端设备未传回数据流，正在重新请求播放");
            glbDictFaultCode2Desc.Add(XY_FAIL_NOTFOUND_DVRINFO, "找不到通道的DVR信息");
            glbDictFaultCode2Desc.Add(XY_CLIENT_NOTREG_STREAM, "客户端未向流媒体注册,请等待重连或重新启动客户端信息");
            glbDictFaultCode2Desc.Add(XY_REQ_FAIL_VIS, "请求VIS失败");
            glbDictFaultCode2Desc.Add(XY_PLAY_INPUT_FULL_STREAM, "流媒体输入源已满");
            glbDictFaultCode2Desc.Add(XY_PLAY_OUTPUT_FULL_STREAM, "流媒体输出已满");
            //以下为请求码流接口无报错信息
            glbDictFaultCode2Desc.Add(XY_PLAY_NOTIN_DVR, "传入镜头所属DVR不存在");
            glbDictFaultCode2Desc.Add(XY_PLAY_NOTFIND_STREAM, "没有找到关联流媒体");
            glbDictFaultCode2Desc.Add(XY_REQ_FULL_STREAM, "对应流媒体已超负荷，连接已满");
            glbDictFaultCode2Desc.Add(XY_PLAY_NOTONLINE_STREAM, "没有在线的级联流媒体");
            glbDictFaultCode2Desc.Add(XY_REQ_CHANGEVIS_FAIL, "请求切换VIS失败");
            glbDictFaultCode2Desc.Add(XY_REQ_BUSY_PLAY, "视频切换过于频繁，请稍候..");
            glbDictFaultCode2Desc.Add(XY_REQ_GETDEVICEINFO_FAIL, "镜头关联DVR存在,但获取设备信息失败");
            glbDictFaultCode2Desc.Add(XY_REQ_GETCODE_ERROR, "获取镜头统一编码异常,取消播放");
            
            glbDictFaultCode2Desc.Add(XY_REQ_GETHSUSERINFO_FAIL, "获取华三用户信息失败");
            //级联报错信息
            glbDictFaultCode2Desc.Add(XY_STLIB_CONNECTSOURCE_ERROR, "连接NVR失败");
            glbDictFaultCode2Desc.Add(XY_STLIB_CAPTURESTREAM_ERROR, "从NVR取流失败");
            glbDictFaultCode2Desc.Add(XY_STLIB_CONNECTSEND_ERROR, "连接客户端失败");
            glbDictFaultCode2Desc.Add(XY_STLIB_SENDHEAD_ERROR, "向客户端发送数据头失败");
            glbDictFaultCode2Desc.Add(XY_STLIB_SENDBODY_ERROR, "向客户端发送数据流失败");
            glbDictFaultCode2Desc.Add(XY_STLIB_NOSENDBASE_ERROR, "客户端不存在");
            glbDictFaultCode2Desc.Add(XY_STLIB_GETVIDEOBUFFER_ERROR, "获取缓冲管理对象失败");
            glbDictFaultCode2Desc.Add(XY_STLIB_GETDISPACTTHEAD_ERROR, "获取派发线程失败");
            glbDictFaultCode2Desc.Add(XY_STLIB_NOCONNECTSOURCE_ERROR, "无此连接对象");
            glbDictFaultCode2Desc.Add(XY_STLIB_SENDDISCONNECT, "发送断开连接");
            glbDictFaultCode2Desc.Add(XY_STLIB_SOURCEDISCONNECT, "源断开连接");
            glbDictFaultCode2Desc.Add(XY_STLIB_SOURCERECONNECT, "源异常中断");
            glbDictFaultCode2Desc.Add(XY_STLIB_DEVICEERROR, "设备不在线！");
            // These keys are written as literals with no named constant; GetErrorMessage treats
            // them like any other entry.
            glbDictFaultCode2Desc.Add(2001,"登录DVR失败");
            glbDictFaultCode2Desc.Add(3333333, "无法播放华三视频");	
	        glbDictFaultCode2Desc.Add(9999,"高权限用户已抢占该镜头");
	        glbDictFaultCode2Desc.Add(2002,"正在重新请求播放,接收到数据流头数据");	
        }

        /// <summary>
        /// Holds no per-instance state; the constructor only gives access to the instance methods.
        /// </summary>
        public StreamPlayEngine()
        {
        }

        #region 播放依赖接口及其实现
        /// <summary>
        /// 设置服务类型
        /// </summary>
        /// <param name="nServerType">服务类型</param>
        public static void SetServerType(int nServerType)
        {
            // Only stored here; it reaches the library when Connect2Server calls nvs_selectLib, so
            // setting it after connecting does not change the current session.
            glbServerType = nServerType;
        }

       
        /// <summary>
		/// 功能：华三SDK获取用户信息的回调函数
		/// </summary>
		/// <param name="pUserName">用户名</param>
		/// <param name="pPass">用户密码</param>
		/// <param name="bGetUser">是否要获取用户信息</param>
		/// <returns></returns>
		private static bool HsUserCallBackFun(IntPtr pUserName, IntPtr pPass, bool bGetUser)
		{
			// Native code gets false when no host handler is set, and otherwise whatever the host
			// handler returns.
			if (glbHsUserCallBack != null)
			{
				return glbHsUserCallBack(pUserName, pPass, bGetUser);
			}
			return false;
		}
        /// <summary>
        /// 基础初始化函数
        /// </summary>
        /// <param name="indexSvrIP">索引服务地址</param>
        /// <param name="nPort">索引服务端口</param>
        /// <param name="nRight">用户权限</param>
        public static void Connect2Server(string indexSvrIP, int nPort, int nRight)
        {
            {
                // The library type is chosen before the environment is initialized, using
                // glbServerType as set by SetServerType.
                nvs_selectLib((byte)glbServerType);
                // connectType is fixed at 0 for every connection made here.
                System.Byte connectType = 0;
                // nPort is narrowed to ushort, so only values from 0 to 65535 pass unchanged;
                // 70000, for example, becomes 4464. On failure the exception stops the method
                // before registration or any callback is set.
                if (!nvs_initEnviroment(indexSvrIP, (ushort)nPort, nRight, connectType))
                {
                    throw new Exception("连接索引服务失败");
                }

                // Failure here leaves the environment initialized but no callbacks registered,
                // since the exception is thrown before the try block.
                if (!nvs_registerOnIndex())
                {
                    throw new Exception("注册索引服务失败");
                }
            }

            //设置播放回调
            try
            {
                // Each delegate is stored in its static field before being passed to the library
                // so that it stays alive; any exception in this block is logged with its full text
                // and replaced by a generic exception, so the original type and stack trace
                // survive only in the log.
                _playCallBack = new PlayResultCallBack(PlayResultCallBackFun);
                nvs_setRealPlayCallBack(_playCallBack);

                //设置索引服务回调
                _indexCallBack = new IndexNoticeCallBack(IndexCallBackFun);
                nvs_setIndexNoticeCallBack(_indexCallBack);
                _dvrNoticeCallBack = new DVRNoticeCallBack(DVRNoticeCallBackFun);
                nvs_setDVRNoticeCallBack(_dvrNoticeCallBack);
                _noticeSwitchedCallBack = new NoticeSwitchedCallBack(NoticeSwitchedCallBackFun);
                nvs_setNoticeSwitchedCallBack(_noticeSwitchedCallBack);
                _hsUserCallBack = new HsUserCallBack(HsUserCallBackFun);
                nvs_SetHsCallBack(_hsUserCallBack);

                //设置视频流回调
                _bodyStreamCallBack = new LPVedioHeadStreamCBFun(BodyStreamCallBack);
                // The body callback is registered before the head callback; both reach
                // glbRealStreamCallBack, tagged with different StreamType values.
                nvs_SetVedioBodyStreamCallBack(_bodyStreamCallBack);
                _headStreamCallBack = new LPVedioHeadStreamCBFun(HeadStreamCallBack);
                nvs_SetVedioHeadStreamCallBack(_headStreamCallBack);

                //该绘图函数仅当在系统中没有注册相关图像显示驱动时调用，一般情况绘图效果并不好
                _glbLPDrawCBFun = new LPDrawCBFun(StandardDrawCBFun);
                nvs_SetDrawFun(_glbLPDrawCBFun);


                //设置供C#内部解码回调
                _realDecodeCallBack = new LPDecCBFun(RealDecodeCallBackFun);
                // RealDecodeCallBackFun passes each decoded frame on to both RealDecodeCallBack
                // and glbLPDecCBFun.
                nvs_setRealDecodeCallBack(_realDecodeCallBack);
            }
            catch (Exception ex)
            {
                Logger.Add("设置播放回调函数失败：" + ex.ToString());
                throw new Exception("设置播放回调失败");
            }
        }

        /// <summary>
        /// 功能：供C#内部调用播放库的解码回调函数，公共库播放时以回调用
        /// </summary>
        /// <param name="nPort">播放端口</param>
        /// <param name="pBuf">解码后的数据缓存头</param>
        /// <param name="nSize">解码后的数据有效长度</param>
        /// <param name="pFrameInfo">解码后的图像信息，数据结构为BITMAPINFOHEADER</param>
        /// <param name="nCameraID">镜头编号</param>
        private static void RealDecodeCallBackFun(int nPort, IntPtr pBuf, int nSize, IntPtr pFrameInfo, int nCameraID)
        {
            // The internal handler runs first; if it throws, the exception escapes before
            // StandardDecCBFun runs, and glbLPDecCBFun never sees that frame.
            if (RealDecodeCallBack != null)
            {
                RealDecodeCallBack(nPort, pBuf, nSize, pFrameInfo, nCameraID);
            }
            // Called whether or not RealDecodeCallBack is set, so the external decode handler
            // works on its own.
            StandardDecCBFun(nPort, pBuf, nSize, pFrameInfo, nCameraID);
        }

        /// <summary>
        /// 功能：调用插件的视频切换通知函数的回调函数
        /// </summary>
        /// <param name="userID">客户端ID</param>
        /// <param name="priorCameraID">原始镜头编号</param>
        /// <param name="cameraID">当前镜头编号</param>
        /// <param name="pDes">切换原因描述</param>
        private static void NoticeSwitchedCallBackFun(int userID, int priorCameraID, int cameraID, IntPtr pDes)
        {
            // The native caller gets nothing back; with no handler set the notice is dropped.
            if (noticeSwitchedCallBack != null)
            {
                noticeSwitchedCallBack(userID, priorCameraID, cameraID, pDes);
            }
        }

        /// <summary>
        /// 功能：设备发生改变时的回调函数
        /// </summary>
        /// <param name="nCameraID">镜头编号</param>
        /// <param name="nErr">错误码</param>
        private static void DVRNoticeCallBackFun(int nCameraID, int nErr)
        {
            // Device change notices are dropped while dvrNoticeCallBack is null;
            // AsyncNoticeCallBack, which shares the delegate type, is not called from here.
            if (dvrNoticeCallBack != null)
            {
                dvrNoticeCallBack(nCameraID, nErr);
            }
        }

        /// <summary>
        /// 索引服务变更回调
        /// </summary>
        /// <param name="nUserID"></param>
        /// <param name="nChangeType"></param>
        /// <param name="nLimitTime"></param>
        private static void IndexCallBackFun(int nUserID, int nChangeType, int nLimitTime)
        {
            // Passes the user, change type and limit time through unchanged, or drops them when no
            // handler is set.
            if (indexCallBack != null)
            {
                indexCallBack(nUserID, nChangeType, nLimitTime);
            }
        }
        /// <summary>
        /// 功能：供SDK标准对外的视频解码回调函数
        /// </summary>
        /// <param name="nPort">播放端口</param>
        /// <param name="pBuf">解码后的数据缓存头</param>
        /// <param name="nSize">解码后的数据有效长度</param>
        /// <param name="pFrameInfo">解码后的图像信息，数据结构为BITMAPINFOHEADER</param>
        private static void StandardDecCBFun(int nPort, IntPtr pBuf, int nSize, IntPtr pFrameInfo, int nCameraID)
        {
            // Reached only as the second step of RealDecodeCallBackFun; it is never registered
            // with the library by itself.
            if (glbLPDecCBFun != null)
            {
                glbLPDecCBFun(nPort, pBuf, nSize, pFrameInfo, nCameraID);
            }
        }

        /// <summary>
        /// 功能：供C#外用标准绘图和回调函数的绘图接口，无解码单用该接口进行播放效果将会很不好，建议有解码时应当用。
        /// </summary>
        /// <param name="lRealHandle">该镜头对应的播放端口</param>
        /// <param name="hDc">使用的设备图像上下文</param>
        /// <param name="nCameraID">镜头编号</param>
        private static void StandardDrawCBFun(int lRealHandle, IntPtr hDc, int nCameraID)
        {
            // Reached only through _glbLPDrawCBFun, which Connect2Server registers; nothing is
            // drawn here when the host sets no handler.
            if (glbLPDrawCBFun != null)
            {
                glbLPDrawCBFun(lRealHandle, hDc, nCameraID);
            }
        }

        /// <summary>
        /// Registered as the head-stream callback and tags each buffer StreamHead before passing it
        /// on.
        /// </summary>
        private static void HeadStreamCallBack(IntPtr pBuf, int nSize, int nCameraID)
        {
            if (glbRealStreamCallBack != null)
            {
                glbRealStreamCallBack(pBuf, nSize, nCameraID, StreamType.StreamHead);
            }
        }

        /// <summary>
        /// Same as HeadStreamCallBack but tags the buffer StreamBody; with no stream handler set,
        /// both parts are dropped.
        /// </summary>
        private static void BodyStreamCallBack(IntPtr pBuf, int nSize, int nCameraID)
        {
            if (glbRealStreamCallBack != null)
            {
                glbRealStreamCallBack(pBuf, nSize, nCameraID, StreamType.StreamBody);
            }
        }

        /// <summary>
        /// Starts Play on a new background thread and returns 0 at once, before any request is
        /// made; the real outcome arrives only through AsyncNoticeCallBack.
        /// </summary>
        public int PlayAsync(int nChannelID, IntPtr playHandle)
        {
            Thread thrdplay = new Thread(
                new ParameterizedThreadStart(
                    (objParam) =>
                    {
                        // The channel and handle travel as a two-element int array; if the cast or
                        // the length check fails, the thread ends without calling Play.
                        int[] prmsPlay = objParam as int[];
                        if (prmsPlay != null && prmsPlay.Length == 2)
                        {
                            Play(prmsPlay[0], new IntPtr(prmsPlay[1]));
                        }
                    }));
            // A background thread does not keep the process alive, so a play request still running
            // at exit is abandoned.
            thrdplay.IsBackground = true;
            // IntPtr.ToInt32 throws OverflowException when the handle does not fit in 32 bits, and
            // that exception is raised on the calling thread before the worker starts.
            thrdplay.Start(new int[] { nChannelID, playHandle.ToInt32()});
            return 0;
        }

        /// <summary>
        /// Works like the two-argument overload but carries bIsExternal as 1 or 0 in a third array
        /// slot, turned back into a bool by prmsPlay[2] == 1.
        /// </summary>
        public int PlayAsync(int nChannelID, IntPtr playHandle, bool bIsExternal)
        {
            Thread thrdplay = new Thread(
                new ParameterizedThreadStart(
                    (objParam) =>
                    {
                        int[] prmsPlay = objParam as int[];
                        if (prmsPlay != null && prmsPlay.Length == 3)
                        {
                            Play(prmsPlay[0], new IntPtr(prmsPlay[1]), prmsPlay[2] == 1);
                        }
                    }));
            thrdplay.IsBackground = true;
            thrdplay.Start(new int[] { nChannelID, playHandle.ToInt32() , bIsExternal? 1 : 0});
            return 0;
        }

        /// <summary>
        /// 开始播放
        /// </summary>
        /// <param name="nChannelID">编码器镜头ID</param>
        /// <param name="playHandle">播放控件句柄</param>
        /// <returns></returns>
        public int Play(int nChannelID, IntPtr playHandle)
        {
            // -1 is what comes back if a native call throws, because the catch block below
            // swallows the exception.
            int result = -1;
            try
            {
                //使用软解码
                if (bUseDecode)
                    result = nvs_playVideo2(nChannelID, playHandle, true, false);
                else
                    result = nvs_playVideo2(nChannelID, playHandle, false, false);
                // Worked case: the first call returns -41, so the window is stopped with card
                // index -1 and nvs_playVideo2 runs again with decoding off; whatever that second
                // call returns, even -41 again, becomes the result, with no further retry.
                if (result == XY_FAIL_NOTFOUND_DVRINFO)
                {
                    nvs_stopPlayVideo(playHandle, -1, nChannelID);
                    result = nvs_playVideo2(nChannelID, playHandle,false, false);
                }
                // The notice fires for success and failure codes alike, but not when an exception
                // was thrown before this point.
                if (AsyncNoticeCallBack != null)
                {
                    AsyncNoticeCallBack(nChannelID, result);
                }
            }
            catch (Exception)
            {
            }
            // On the synchronous path this is the same code the notice received.
            return result;
        }

        /// <summary>
        /// Same flow as the two-argument Play, but passes bIsExternal to both the first call and
        /// the retry.
        /// </summary>
        public int Play(int nChannelID, IntPtr playHandle, bool bIsExternal)
        {
            int result = -1;
            try
            {
                // Debug.Print is compiled out of release builds, so these timing lines appear only
                // in debug builds.
                Debug.Print(string.Format("开始播放镜头:{0}.....{1}", nChannelID, DateTime.Now.ToString("HH:mm:ss fff")));
                //使用软解码
                if (bUseDecode)
                    result = nvs_playVideo2(nChannelID, playHandle, true, bIsExternal);
                else
                    result = nvs_playVideo2(nChannelID, playHandle, false, bIsExternal);
                if (result == XY_FAIL_NOTFOUND_DVRINFO)
                {
                    nvs_stopPlayVideo(playHandle, -1, nChannelID);
                    result = nvs_playVideo2(nChannelID, playHandle, false, bIsExternal);
                }
                if (AsyncNoticeCallBack != null)
                {
                    AsyncNoticeCallBack(nChannelID, result);
                }
                Debug.Print(string.Format("播放镜头:{0}结束,返回值{1}", nChannelID, result));
            }
            catch (Exception)
            {
            }
            return result;
        }


        /// <summary>
        /// Returns true before the stop has run and whatever its outcome; the bool from StopPlay is
        /// discarded on the worker thread.
        /// </summary>
        public bool StopPlayAsync(int nChannelID, IntPtr playHandle)
        {
            Thread thrdplay = new Thread(
                new ParameterizedThreadStart(
                    (objParam) =>
                    {
                        int[] prmsPlay = objParam as int[];
                        if (prmsPlay != null && prmsPlay.Length == 2)
                        {
                            StopPlay(prmsPlay[0], new IntPtr(prmsPlay[1]));
                        }

                    }));
            thrdplay.IsBackground = true;
            thrdplay.Start(new int[] { nChannelID,playHandle.ToInt32()  });

            return true;
        }

        /// <summary>
        /// 停止当前播放端口播放
        /// </summary>
        /// <param name="nChannelID">设备镜头编号ID</param>
        /// <param name="playHandle">播放窗口句柄</param>
        /// <returns>是否成功</returns>
        public bool StopPlay(int nChannelID, IntPtr playHandle)
        {
            // Uses the same -1 card index that Play passes when it stops a window before retrying.
            return nvs_stopPlayVideo(playHandle, -1, nChannelID);
        }

       

		/// <summary>
		/// Registered with the library in Connect2Server; the try/catch keeps a host exception from
		/// unwinding into the native caller, and only its message goes to Debug.WriteLine.
		/// </summary>
		private static void PlayResultCallBackFun(int nCamera, int nResult)
		{
            if (startPlay != null)
            {
                try
                {
                    startPlay(nCamera, nResult);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(string.Format("PlayResultCallBackFun:nCamera={0},nResult={1},ex={2}...", nCamera, nResult, ex.Message));
                }
            }
		}
        /// <summary>
        /// 断开索引服务
        /// </summary>
        public static void DisConnect()
        {
            // Any exception from the native cleanup is caught and printed only in debug builds, so
            // callers cannot tell whether cleanup succeeded; the delegate fields keep their last
            // values.
            try
            {
                nvs_cleanEnviroment();
            }
            catch (Exception ex)
            {
                Debug.Print("nvs_cleanEnviroment ：" + ex.Message);
            }
        }

		/// <summary>
		/// CapturePicture and CapturePic pass the same arguments to the same native function and
		/// return its result unchanged.
		/// </summary>
		public static bool CapturePicture(int nCameraID, string sFileName)
		{
			return nvs_capturePictureEx(nCameraID, sFileName);
		}

		public static bool CapturePic(int nCameraID, string sFilename)
		{
			return nvs_capturePictureEx(nCameraID, sFilename);
		}

		/// <summary>
		/// The int returned by nvs_startRecord is discarded, so the caller is not told whether
		/// recording started.
		/// </summary>
		public static void StartRecord(int nCameraID, string sFileName)
		{
			nvs_startRecord(nCameraID, sFileName);
		}

		public static void StopRecord(int nCameraID)
		{
			// The stop result is likewise dropped.
			nvs_stopRecord(nCameraID);
		}

        /// <summary>
        /// 设置用户编号，战区编号
        /// </summary>
        /// <param name="nUserID"></param>
        /// <param name="OrgID"></param>
        public static void SetUserIDandOrgID(int nUserID, int OrgID)
        {
            // Passes both values unchanged to the library; the public import can also be called
            // directly.
            nvs_SetUserIDandOrgID(nUserID, OrgID);
        }

        /// <summary>
        /// 获取播放错误码描述
        /// </summary>
        /// <param name="nErrorCode"></param>
        /// <returns></returns>
        public string GetErrorMessage(int nErrorCode)
        {
            // Checks the key and then reads it, so a code never added, such as -185, comes back as
            // string.Empty rather than the int.MaxValue unknown-error text.
            if (glbDictFaultCode2Desc.ContainsKey(nErrorCode))
            {
                return glbDictFaultCode2Desc[nErrorCode];
            }
            else
            {
                return string.Empty;
            }
        }
		public static string getCompress(int nCameraID)
		{
			StringBuilder buffer = new StringBuilder(256);
			// The library fills the caller's 256-character buffer; a false return turns into an
			// exception that names the camera.
			if (!nvs_getCompress(nCameraID, buffer))
			{
				throw new Exception(string.Format("获取镜头{0}参数失败", nCameraID));
			}
			return buffer.ToString();
		}

		/// <summary>
		/// OpenSound and CloseSound differ only in the flag passed to nvs_controlCameraSound, and
		/// both return the library's bool unchanged.
		/// </summary>
		public static bool OpenSound(int nCameraID)
		{
			return nvs_controlCameraSound(nCameraID, true);
		}

		public static bool CloseSound(int nCameraID)
		{
			return nvs_controlCameraSound(nCameraID, false);
		}

        /// <summary>
        /// 关闭回调线程
        /// </summary>
        public static void StopAll()
		{
			// Takes no camera or window, unlike StopPlay, and returns nothing to check.
			nvs_stopAll();
		}
        /// <summary>
        /// The channel number is passed as the library's camera ID.
        /// </summary>
        public static void ResetDDrawDevice(int nChannelID)
        {
            nvs_reSetDDrawDevice(nChannelID);
        }
        #endregion
    }
}
