/*
 * Wraps a native stream-media library through P/Invoke, with static imports for login, live play,
 * recording, snapshots, record search, replay, download, monitor output and matrix patrol.
 * SetServerType has to come before Connect2Server, because Connect2Server reads the stored type to
 * pick the library, then registers MsgCallBack as the native message sink, then logs in and keeps
 * the login identifier in nIdentify. DisConnect later uses nIdentify to log out. MsgCallBack turns
 * native messages into managed structs, arrays or strings and passes them on through the static
 * StreamPlayCallBack event. The small wrapper methods at the end mostly forward their arguments to
 * a single import.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using DorriRo.Log;
using DorriRo.Model.Dal;
using DorriRo.Model.SDK;

namespace DorriRo.Video.SDK
{
  /// <summary>
  /// 流媒体平台引擎
  /// </summary>
  public class StreamPlayEngine3
  {
    /// <summary>
    /// Record-file type codes, consecutive from 0 to 11. They are plain int constants, so an int
    /// parameter accepts them, and nothing limits a caller to this range.
    /// </summary>
    public const int RECORD_FILE_ALL = 0;
    public const int RECORD_FILE_TIME = 1;
    public const int RECORD_FILE_MOVE = 2;
    public const int RECORD_FILE_ALARM = 3;
    public const int RECORD_FILE_ALARMORDYNAMIC = 4;
    public const int RECORD_FILE_ALARMANDDYNAMIC = 5;
    public const int RECORD_FILE_COMMAND = 6;
    public const int RECORD_FILE_MANUAL = 7;
    public const int RECORD_FILE_OUTER = 8;
    public const int RECORD_FILE_CARD = 9;
    public const int RECORD_FILE_GROUP = 10;
    public const int RECORD_FILE_ALLALARM = 11;

    /// <summary>
    /// Shared by all instances and raised from both Connect2Server and MsgCallBack. The payload
    /// type depends on the event: REGISTER carries bool false after a failed login but an X_MSGINFO
    /// when it comes from the native callback. ERROR_MESSAGE carries a string, RECORDINFO an
    /// X_RECORDINFO array, and the other events carry the struct parsed for them. Subscribers must
    /// test the payload type before casting.
    /// </summary>
    public static event StreamPlayCallBackDelegate StreamPlayCallBack;

    /// <summary>
    /// Every DllImport in this class binds to this one library name, so changing it moves all
    /// native calls together.
    /// </summary>
    internal const string cnsDllName = "XSUnitePlayLibd.dll";
    /// <summary>
    /// Login identifier returned by nvs_connectDVR. It stays 0 until a login returns a positive
    /// value, and DisConnect only logs out while it is above 0. It is public, so other code can
    /// read or overwrite it.
    /// </summary>
    public static int nIdentify = 0;
    /// <summary>
    /// Library type chosen through SetServerType and read once at the start of Connect2Server. It
    /// is narrowed to a byte there, so in the default unchecked context a value of 258 reaches the
    /// native side as 2.
    /// </summary>
    private static int glbServerType = 0;
    /// <summary>
    /// User context passed to nvs_stdVideoinit and nvs_playStdVideo. Nothing in this class assigns
    /// it after the initializer, so it stays IntPtr.Zero.
    /// </summary>
    private static IntPtr pUser = IntPtr.Zero;
    /// <summary>
    /// Signature for a raw live-stream callback used by nvs_playStdVideo. Play passes null for it.
    /// </summary>
    internal delegate void LPREALSTREAMCALLBACK(string pCameraCode, IntPtr pBuffer, int nBufferSize, IntPtr pUser);
    /// <summary>
    /// Logs in to the proxy service and returns an identifier. Connect2Server treats any value
    /// above 0 as success.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern int nvs_connectDVR(string sIP, int nPort, string sUser, string sPwd, int nChannel, string sDllType);

    /// <summary>
    /// Logs out using the identifier that nvs_connectDVR returned.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern void nvs_disconnectDVR(int identify);

    /// <summary>
    /// Chooses which platform library the native side uses. It has to run before nvs_stdVideoinit,
    /// which is why Connect2Server calls it first.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern void nvs_selectLib(byte bType);

    /// <summary>
    /// Native message signature. MsgCallBack matches it: message type, pointer to the payload,
    /// payload length, and user context.
    /// </summary>
    internal delegate void pSipMsgCallBack(int MsgType, IntPtr MsgData, int Msglen, IntPtr pUser);
    /// <summary>
    /// Holding the delegate in a static field keeps it reachable while native code may still call
    /// it. A delegate referenced only for the duration of the P/Invoke call could be
    /// garbage-collected, and a later native callback would then crash.
    /// </summary>
    private static pSipMsgCallBack sipMsgCallBack;
    /// <summary>
    /// Registers the message callback and user context with the native side. Connect2Server logs
    /// success only when the result is above 0.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    private static extern int nvs_stdVideoinit(pSipMsgCallBack pCB, IntPtr pUser);

    /// <summary>
    /// Only stores the value. It takes effect on the next Connect2Server call and has no effect on
    /// a connection already made.
    /// </summary>
    public static void SetServerType(int nServerType)
    {
      glbServerType = nServerType;
    }

    public static void Connect2Server(ServerInfo svrInfo)
    {
      // Creates the callback delegate and stores it in the static field before it is handed to
      // native code, so the delegate stays alive for later callbacks.
      sipMsgCallBack = new pSipMsgCallBack(MsgCallBack);

      int nRet = 0;

      //设置使用的平台库类型
      try
      {
        // If this import fails, for example because the entry point or DLL cannot be found, the
        // exception is only printed, and initialization and login still go ahead.
        nvs_selectLib((byte)glbServerType);
      }
      catch(Exception ex)
      {
        Debug.Print(ex.ToString());
      }

      // A non-positive result is not treated as an error: the only effect is that the success line
      // is not logged, and the login below is still attempted.
      nRet = nvs_stdVideoinit(sipMsgCallBack, pUser);
      Debug.WriteLine(string.Format("nvs_stdVideoinit 返回＝{0},pUser={1}", nRet, pUser.ToInt32()));
      if (nRet > 0)
      {
        Logger.Add("初始化环境成功！");
      }

      // Logs in with the server's default address and port, using the SIP server ID and password
      // as user and password, channel 0 and library type "SIP". On failure nIdentify keeps its
      // earlier value.
      int nConnectIdentify = nvs_connectDVR(svrInfo.sDefaultIP, svrInfo.nDefaultPort, svrInfo.sipServerID, svrInfo.sipServerPwd, 0, "SIP");
      if (nConnectIdentify > 0)
      {
          nIdentify = nConnectIdentify;
          Logger.Add("登录代理服务成功！");
      }
      else
      {
          Logger.Add("登录代理服务失败！");

          // A failed login is reported through the same REGISTER event that MsgCallBack raises,
          // but with the bool false instead of an X_MSGINFO payload.
          if (StreamPlayCallBack != null)
              StreamPlayCallBack(EventType.REGISTER, false);
      }

      Logger.Add("初始化用户代理服务结束");
    }

    /// <summary>
    /// Logs out only if a login succeeded (nIdentify above 0). Every exception, including one from
    /// the native call, is swallowed so that shutdown does not throw. The stored identifier is not
    /// cleared here.
    /// </summary>
    public static void DisConnect()
    {
      try
      {
        // 登出代理服务
        if (nIdentify > 0)
        {
          nvs_disconnectDVR(nIdentify);
        }

        if (pUser != IntPtr.Zero)
          Marshal.FreeHGlobal(pUser);
      }
      catch
      {

      }
    }

    /// <summary>
    /// Runs when native code delivers a message. Each case that parses data wraps its work in
    /// try/catch and logs any failure, so no managed exception travels back into the native caller.
    /// Message types without a case only print a debug line. The pUser parameter hides the static
    /// field of the same name inside this method.
    /// </summary>
    private static void MsgCallBack(int MsgType, IntPtr MsgData, int Msglen, IntPtr pUser)
    {
      Debug.WriteLine(string.Format("--------MsgType={0}, Msglen={1}, pUser={2}", MsgType, Msglen, pUser.ToInt32()));

      // Declared once and reused by the error, registration, BYE and INVITE cases, which all read
      // the same X_MSGINFO layout from MsgData.
      X_MSGINFO msgInfo;
      switch (MsgType)
      {
        case NVS_SIP_Message_Type.SIP_MESSAGE_ERROR://错误消息
          Debug.WriteLine("错误消息");
          try
          {
            // Reads the error details without checking Msglen or MsgData first, unlike the preset
            // and matrix cases further down.
            msgInfo = (X_MSGINFO)Marshal.PtrToStructure(MsgData, typeof(X_MSGINFO));
            // The message is built before the status check, so it is also built for status 401 and
            // then thrown away.
            string sSource = string.Format("系统发生错误，设备源:{0},内容:{1}【状态码:{2}】",
                                            msgInfo.sDeviceID,
                                            msgInfo.sRemark,
                                            msgInfo.nStatusCode);
            //401 代表Forbidden 禁止
            //  在这种情况发生时，说明当前用户没有权限执行这个方法。
            if (msgInfo.nStatusCode != 401)
            {
              if (StreamPlayCallBack != null)
                StreamPlayCallBack(EventType.ERROR_MESSAGE, sSource);
            }
          }
          catch (Exception ex)
          {
            Logger.Add("解析错误消息出错：" + ex.Message);
          }
          break;
        case NVS_SIP_Message_Type.SIP_MESSAGE_SHOW://消息显示
          Debug.WriteLine("消息显示");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_REGISTERINFO:// 注册信息
          Debug.WriteLine("注册信息");
          try
          {
            // Every registration message is forwarded as a parsed X_MSGINFO. Subscribers should
            // not confuse it with the bool false that Connect2Server sends for a failed login.
            msgInfo = (X_MSGINFO)Marshal.PtrToStructure(MsgData, typeof(X_MSGINFO));
            if (StreamPlayCallBack != null)
              StreamPlayCallBack(EventType.REGISTER, msgInfo);
          }
          catch (Exception ex)
          {
            Logger.Add("解析注册信息出错：" + ex.Message);
          }
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_GATWAYSETINFO:// 网关设置信息
          Debug.WriteLine("网关设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_GATWAYQUERYINFO:// 网关查询信息
          Debug.WriteLine("网关查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_CATEGORYSETINFO:// 目录设置信息
          Debug.WriteLine("目录设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_SNPSINFO:// 抓拍信息
          Debug.WriteLine("抓拍信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_FTPSETINFO:// FTP设置信息
          Debug.WriteLine("FTP设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_FTPQUERYINFO:// FTP查询信息
          Debug.WriteLine("FTP查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_NETWORKSETINFO:// 网络设置信息
          Debug.WriteLine("网络设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_NETWORKQUERYINFO:// 网络查询信息
          Debug.WriteLine("网络查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_ALARMSETINFO:// 报警设置信息
          Debug.WriteLine("报警设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_ALARMQUERYINFO:// 报警查询信息
          Debug.WriteLine("报警查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_DISPLAYSETINFO:// 显示参数设置信息
          Debug.WriteLine("显示参数设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_DISPLAYQUERYINFO:// 显示参数查询信息
          Debug.WriteLine("显示参数查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_STORESTRATEGYSETINFO:// 存储策略设置信息
          Debug.WriteLine("存储策略设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_STORESTRATEGYQUERYINFO:// 存储策略查询信息
          Debug.WriteLine("存储策略查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_AUDIOCODESETINFO:// 音频编码参数设置信息
          Debug.WriteLine("音频编码参数设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_AUDIOCODEQUERYINFO:// 音频编码参数查询信息
          Debug.WriteLine("音频编码参数查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_VIDEOCODESETINFO:// 视频编码参数设置信息
          Debug.WriteLine("视频编码参数设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_VIDEOCODEQUERYINFO:// 视频编码参数查询信息
          Debug.WriteLine("视频编码参数查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_TIMESETINFO:// 时间配置设置信息
          Debug.WriteLine("时间配置设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_TIMEQUERYINFO:// 时间配置查询信息
          Debug.WriteLine("时间配置查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_TEXTSETINFO:// 文本参数设置信息
          Debug.WriteLine("文本参数设置信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_TEXTQUERYINFO:// 文本参数查询信息
          Debug.WriteLine("文本参数查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_LOCKINFO:// 锁定用户信息
          Debug.WriteLine("锁定用户信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_PTZQUERYINFO:// PTZ查询信息
          Debug.WriteLine("PTZ查询信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_DEVICERESTATUS: //设备状态信息
          Debug.WriteLine("设备状态信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_DISCONNECTSTATUS: //连接状态信息
          Debug.WriteLine("连接状态信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_DISKSTATUS: //硬盘状态信息
          Debug.WriteLine("硬盘状态信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_CATALOG: //目录信息
          Debug.WriteLine("目录信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_CATALGUEND://目录结束信息
          Debug.WriteLine("目录结束信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_SERVERSTATUS://服务状态信息
          Debug.WriteLine("服务状态信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_MONITORSTATUS://监视器状态信息
          Debug.WriteLine("监视器状态信息");
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_DECODERSTATUS:// 解码器状态信息
          Debug.WriteLine("解码器状态信息");
          // A zero or negative length skips parsing without logging, so an empty decoder-status
          // message raises no event.
          if (Msglen > 0)
          {
            try
            {
              X_DECODERSTATUS decoderStatus = (X_DECODERSTATUS)Marshal.PtrToStructure(MsgData, typeof(X_DECODERSTATUS));

              if (StreamPlayCallBack != null)
                StreamPlayCallBack(EventType.DECODERSTATUS, decoderStatus);
            }
            catch (Exception ex)
            {
              Logger.Add("解析解码器状态信息出错：" + ex.Message);
            }
          }
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_RECORDINFO:// 录像文件信息
          Debug.WriteLine("录像文件信息");
          try
          {
            // Here Msglen is a number of records, not a number of bytes. With Msglen = 3 the loop
            // reads records at byte offsets 0, s and 2s from MsgData, where s is
            // Marshal.SizeOf(X_RECORDINFO).
            if (Msglen > 0)
            {
              IntPtr ptr = MsgData;

              // The array length equals the record count, so each loop step fills exactly one
              // slot.
              X_RECORDINFO[] xRecordArray = new X_RECORDINFO[Msglen];

              int iMsglen = 0;

              while (iMsglen < Msglen)
              {
                X_RECORDINFO xRecord = (X_RECORDINFO)Marshal.PtrToStructure(ptr, typeof(X_RECORDINFO));

                xRecordArray[iMsglen] = xRecord;

                // Moves the pointer forward by the marshaled size of one record, so the native
                // records must be laid out back to back with that same size.
                ptr = IntPtr.Add(ptr, Marshal.SizeOf(typeof(X_RECORDINFO)));

                iMsglen = iMsglen + 1;
              }

              // The event is raised once, with the whole array, after every record has been read.
              // If any read throws, no event is raised and only the log line is written.
              if (StreamPlayCallBack != null)
                StreamPlayCallBack(EventType.RECORDINFO, xRecordArray);
            }
          }
          catch (Exception ex)
          {
            Logger.Add("解析录像文件信息出错：" + ex.Message);
          }
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_PRESETQUERY://查询预置位
          Debug.WriteLine("查询预置位");
          try
          {
            // Both a positive length and a non-null pointer are required. Otherwise the message is
            // only logged and no event is raised.
            if (Msglen > 0 && MsgData != IntPtr.Zero)
            {
              X_PRESETINFO xPresetInfo = (X_PRESETINFO)Marshal.PtrToStructure(MsgData, typeof(X_PRESETINFO));
              if (StreamPlayCallBack != null)
                StreamPlayCallBack(EventType.PRESETQUERY, xPresetInfo);
            }
            else
            {
              Logger.Add("查询预置位返回Msglen或者MsgData无效！");
            }
          }
          catch (Exception ex)
          {
            Logger.Add("解析查询预置位出错：" + ex.Message);
          }
          break;
        case NVS_SIP_Message_Type.SIP_PARAM_CRUISEQUERY://查询巡航组
          Debug.WriteLine("查询巡航组");
          try
          {
            // Only the length is checked here. A parse failure is caught by the inner handler, so
            // the outer handler sees only errors raised outside it.
            if (Msglen > 0)
            {
              try
              {
                X_CRUISEGROUP_INFO cruiseGroup = (X_CRUISEGROUP_INFO)Marshal.PtrToStructure(MsgData, typeof(X_CRUISEGROUP_INFO));
                if (StreamPlayCallBack != null)
                  StreamPlayCallBack(EventType.CRUISEQUERY, cruiseGroup);
              }
              catch (Exception ex)
              {
                Logger.Add("解析查询巡航组出错：" + ex.Message);
              }
            }
          }
          catch (Exception ex)
          {
            Logger.Add("解析查询巡航组出错：" + ex.Message);
          }
          break;

        case NVS_SIP_Message_Type.SIP_PARAM_ISLOCKQUERY:
          Debug.WriteLine("是否锁定查询信息");

          try
          {
            // The lock query reads the same X_PRESETINFO layout as the preset query and raises
            // ISLOCKQUERY with it. The log texts are the preset ones, so logs alone don't tell the
            // two cases apart.
            if (Msglen > 0 && MsgData != IntPtr.Zero)
            {
              X_PRESETINFO xPresetInfo = (X_PRESETINFO)Marshal.PtrToStructure(MsgData, typeof(X_PRESETINFO));
              if (StreamPlayCallBack != null)
                StreamPlayCallBack(EventType.ISLOCKQUERY, xPresetInfo);
            }
            else
            {
              Logger.Add("查询预置位返回Msglen或者MsgData无效！");
            }
          }
          catch (Exception ex)
          {
            Logger.Add("解析查询预置位出错：" + ex.Message);
          }
          break;

        case NVS_SIP_Message_Type.SIP_PARAM_ISCRUISEQUERY:
          Debug.WriteLine("是否巡航查询信息");
          try
          {
            // The cruise-state query reads an X_CRUISEGROUP_INFO, like the cruise-group query, but
            // requires a non-null pointer as well as a positive length. Its log texts are the
            // preset ones.
            if (Msglen > 0 && MsgData != IntPtr.Zero)
            {
              X_CRUISEGROUP_INFO xCruiseGroupInfo = (X_CRUISEGROUP_INFO)Marshal.PtrToStructure(MsgData, typeof(X_CRUISEGROUP_INFO));
              if (StreamPlayCallBack != null)
                StreamPlayCallBack(EventType.ISCRUISEQUERY, xCruiseGroupInfo);
            }
            else
            {
              Logger.Add("查询预置位返回Msglen或者MsgData无效！");
            }
          }
          catch (Exception ex)
          {
            Logger.Add("解析查询预置位出错：" + ex.Message);
          }
          break;

        case NVS_SIP_Message_Type.SIP_MESSAGE_BYE://点播结束信息
          Debug.WriteLine("点播结束信息");
          try
          {
            // End-of-playback messages use the X_MSGINFO layout with no length or pointer check. A
            // parse failure logs the registration error text, and the INVITE case below does the
            // same.
            msgInfo = (X_MSGINFO)Marshal.PtrToStructure(MsgData, typeof(X_MSGINFO));
            if (StreamPlayCallBack != null)
              StreamPlayCallBack(EventType.BYE, msgInfo);
          }
          catch (Exception ex)
          {
            Logger.Add("解析注册信息出错：" + ex.Message);
          }
          break;
        case NVS_SIP_Message_Type.SIP_MESSAGE_INVITE://点播信息
          Debug.WriteLine("点播信息");
          try
          {
            msgInfo = (X_MSGINFO)Marshal.PtrToStructure(MsgData, typeof(X_MSGINFO));
            if (StreamPlayCallBack != null)
              StreamPlayCallBack(EventType.INVITE, msgInfo);
          }
          catch (Exception ex)
          {
            Logger.Add("解析注册信息出错：" + ex.Message);
          }
          break;
        case NVS_SIP_Message_Type.SIP_MESSAGE_PLAN:// 矩阵预案轮巡查询
          Debug.WriteLine("矩阵预案轮巡查询");
          try
          {
            // Matrix patrol data is parsed only with a positive length and a non-null pointer.
            // Otherwise the message is logged and no event is raised.
            if (Msglen > 0 && MsgData != IntPtr.Zero)
            {
              X_MATRIXPATROL xMatrixPatrol = (X_MATRIXPATROL)Marshal.PtrToStructure(MsgData, typeof(X_MATRIXPATROL));
              if (StreamPlayCallBack != null)
                StreamPlayCallBack(EventType.MATRIXPATROL, xMatrixPatrol);
            }
            else
            {
              Logger.Add("矩阵预案轮巡查询返回Msglen或者MsgData无效！");
            }
          }
          catch (Exception ex)
          {
            Logger.Add("解析矩阵预案轮巡查询出错：" + ex.Message);
          }
          break;
        // Message types without a case are not raised as events. Only a debug line records them.
        default:
          Debug.WriteLine("未知的类型!!");
          break;
      }
    }

    /// <summary>
    /// Starts live video for a camera into a window and returns an int result, which Play hands
    /// back unchanged.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    private static extern int nvs_playStdVideo(string sCameraID, IntPtr hWnd, string sIP, int nPort, string sUser, string sPwd, string sDllType, LPREALSTREAMCALLBACK lpCallBack, IntPtr pUser);


    /// <summary>
    /// Stops live video, identified by the same camera ID and window handle that were given when
    /// play started.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    private static extern int nvs_stopStdVideo(string sCameraID, IntPtr hWnd);

    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    private static extern void nvs_makeKey(string sCameraCode);

    /// <summary>
    /// 截图
    /// 按摄像头编号截图
    /// </summary>
    /// <param name="sCameraCode">摄像头编号</param>
    /// <param name="sFilePath">文件路径</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    private static extern bool nvs_capturePictureByCode(string sCameraCode, string sFilePath);



    /// <summary>
    /// 开启录像
    /// </summary>
    /// <param name="sCameraID">摄像头编号</param>
    /// <param name="identify">通道号</param>
    /// <param name="saveFile">文件路径</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    private static extern bool nvs_startRecordByCode(string sCameraID, int identify, string saveFile);

    /// <summary>
    /// 停止录像
    /// </summary>
    /// <param name="sCameraID">摄像头编号</param>
    /// <param name="identify">通道号</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    private static extern bool nvs_stopRecordByCode(string sCameraID, int identify);

    /// <summary>
    /// 按录像源查询录像
    /// </summary>
    /// <param name="sCameraID">录像源的摄像头编号</param>
    /// <param name="identify">通道号</param>
    /// <param name="nType">查询的录像类型</param>
    /// <param name="startTime">查询开始时间</param>
    /// <param name="endTime">查询结束时间</param>
    /// <param name="nRecordSource">录像源类型，0-表示镜头录像，1-表示设备录像，不传默认录像源为设备录像</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_getRecordFileBySource(string sCameraID, uint identify, int nType, string startTime, string endTime, int nRecordSource);


    /// <summary>
    /// 控制录像播放
    /// </summary>
    /// <param name="identify">通道号</param>
    /// <param name="lReplayHandle">回放句柄</param>
    /// <param name="nCmd">控制命令</param>
    /// <param name="nInValue">输入值</param>
    /// <param name="outValue">输出值</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_controlReplayRecordFile(uint identify, int lReplayHandle, int nCmd, int nInValue, ref int outValue);


    /// <summary>
    /// 回放抓拍录像
    /// </summary>
    /// <param name="identify">通道号</param>
    /// <param name="lReplayHandle">回放句柄</param>
    /// <param name="pFileName">文件路径</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_playBackCaptureFile(uint identify, uint lReplayHandle, string pFileName);

    /// <summary>
    /// 回放保存录像
    /// </summary>
    /// <param name="identify">通道号</param>
    /// <param name="lReplayHandle">回放句柄</param>
    /// <param name="sFileName">文件路径</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_playBackSaveData(uint identify, uint lReplayHandle, string sFileName);

    /// <summary>
    /// 停止回放保存录像
    /// </summary>
    /// <param name="identify">通道号</param>
    /// <param name="lReplayHandle">回放句柄</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_stopPlayBackSave(uint identify, uint lReplayHandle);


    /// <summary>
    /// Works like nvs_downloadRecordFile with an extra record-source argument. Any callback
    /// delegate passed here must stay referenced by the caller while the download runs, for the
    /// same reason the message delegate is kept in a field.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern int nvs_downloadRecordFileBySource(string sCameraID, uint identify, string fileName, string startTime, string endTime, int nFileSize, string saveFile, LPDOWNLOADRECORDFILECALLBACK lpCallBack, IntPtr pUser, int nRecordSource);


    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern int nvs_downloadRecordFile(string sCameraID, uint identify, string fileName, string startTime, string endTime, int nFileSize, string saveFile, LPDOWNLOADRECORDFILECALLBACK lpCallBack, IntPtr pUser);

    /// <summary>
    /// Takes an int handle, matching the int results returned by the download imports.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_stopDownloadRecordFile(uint identify, int ldownFileHandle);

    /// <summary>
    /// Replay handles are int here and in nvs_controlReplayRecordFile, but uint in the playback
    /// capture and save imports, so callers convert between the two types.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_stopReplayRecordFile(uint identify, int lReplayHandle);

    /// <summary>
    /// Starts replay of a record file into a window and returns an int. The stop and control
    /// imports also take their replay handle as an int.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern int nvs_replayRecordFile(string sCameraID, uint identify, IntPtr hWnd, string fileName, string startTime, string endTime, int nFileSize);

    /// <summary>
    /// Takes the same kind of int file handle that the download imports return.
    /// </summary>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern int nvs_getDownloadPos(uint identify, int lFileHandle);

    /// <summary>
    /// 得到检索的错误状态码及错误信息
    /// </summary>
    /// <param name="sCameraID">摄像头编号</param>
    /// <param name="identify">通道号</param>
    /// <returns>错误状态码</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern int nvs_getLastError(string sCameraID, int identify);

    /// <summary>
    /// 设置播放窗口, 需要在播放前调用，可以根据客户需要，设定播放窗口个数及窗口句柄
    /// </summary>
    /// <param name="palyWindow">播放窗口句柄</param>
    /// <param name="nMaxCount">窗口个数</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern int nvs_setPlayWindow(IntPtr[] palyWindow, int nMaxCount);

    /// <summary>
    /// 设置视频参数-按照摄像头编号
    /// </summary>
    /// <param name="sCameraID">摄像头编号</param>
    /// <param name="identify">通道号</param>
    /// <param name="dwBrightValue">亮度值</param>
    /// <param name="dwContrastValue">对比度</param>
    /// <param name="dwSaturationValue">饱和度</param>
    /// <param name="dwHueValue">色调</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_setVideoEffectByCode(string sCameraID, int identify, int dwBrightValue, int dwContrastValue, int dwSaturationValue, int dwHueValue);

    /// <summary>
    /// 取得视频参数-按照摄像头编号
    /// </summary>
    /// <param name="sCameraID">摄像头编号</param>
    /// <param name="identify">通道号</param>
    /// <param name="pBrightValue">亮度值</param>
    /// <param name="pContrastValue">对比度</param>
    /// <param name="pSaturationValue">饱和度</param>
    /// <param name="pHueValue">色调</param>
    /// <returns>执行结果</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_getVideoEffectByCode(string sCameraID, int identify, out int pBrightValue, out int pContrastValue, out int pSaturationValue, out int pHueValue);
    /// <summary>
    /// 启动监视器播放
    /// </summary>
    /// <param name="sCameraCode">镜头编码</param>
    /// <param name="sMonitorCode">监视器编码</param>
    /// <returns>占用的通道Identify</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern int nvs_startPlayMonitor(string sCameraCode, string sMonitorCode, string sIP, int nPort, string sUser, string sPwd, string sDllType);

    /// <summary>
    /// 停止监视器播放
    /// </summary>
    /// <param name="sMonitorCode">监视器编码</param>
    /// <returns>成功标识</returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_stopPlayMonitor(string sMonitorCode);
    /// <summary>
    /// 启动矩阵轮巡
    /// </summary>
    /// <param name="identify">通道号</param>
    /// <param name="pMatrixPlan">矩阵方案编码</param>
    /// <param name="pCameraGroup">镜头组编码</param>
    /// <param name="nPatrolTime">轮巡时长</param>
    /// <returns>执行结果 </returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_startMatrixPatrol(int identify, string pMatrixPlan, string pCameraGroup, int nPatrolTime);

    /// <summary>
    /// 停止矩阵轮巡
    /// </summary>
    /// <param name="identify">通道号</param>
    /// <param name="pMatrixPlan">矩阵方案编码</param>
    /// <returns>执行结果 </returns>
    [DllImport(cnsDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
    public static extern bool nvs_stopMatrixPatrol(int identify, string pMatrixPlan);

    /// <summary>
    /// Forwards to nvs_stopStdVideo without exception handling, unlike Play, so a native or
    /// marshaling error reaches the caller. The native result is returned unchanged.
    /// </summary>
    public int StopPlay(string sCameraID, IntPtr hWnd)
    {
      int nRet = 0;

      Debug.Print(string.Format("开始停止播放镜头:{0}.....", sCameraID));
      nRet = nvs_stopStdVideo(sCameraID, hWnd);

      Debug.Print(string.Format("停止播放镜头:{0}结束,返回值{1}", sCameraID, nRet));

      return nRet;
    }

    /// <summary>
    /// Returns the native result, or -1 if the call throws, because iRet starts at -1 and the catch
    /// block only logs. No stream callback is passed, so frames are not delivered to managed code,
    /// and the user context is always the static pUser.
    /// </summary>
    public int Play(string sCameraID, IntPtr hWnd, string sIP, int nPort, string sUser, string sPwd, string sDllType)
    {
      int iRet = -1;
      try
      {
        // The millisecond timestamps before and after the call let the debug output show how long
        // the native play call blocked.
        Debug.Print(string.Format("开始播放镜头:{0}.....{1}", sCameraID, DateTime.Now.ToString("HH:mm:ss fff")));
        Logger.Add(string.Format("开始播放镜头:{0}.....", sCameraID));
        iRet = nvs_playStdVideo(sCameraID, hWnd, sIP, nPort, sUser, sPwd, sDllType, null, pUser);
        Logger.Add(string.Format("播放镜头:{0}结束,返回值{1}", sCameraID, iRet));
        Debug.Print(string.Format("播放镜头:{0}结束,返回值{1}.....{2}", sCameraID, iRet, DateTime.Now.ToString("HH:mm:ss fff")));
      }
      catch (Exception ex)
      {
        Logger.Add("播放失败", ex);
      }
      return iRet;
    }

    public string GetErrorMessage(int nErrorCode)
    {
      return string.Empty;
    }

    /// <summary>
    /// 开启录像
    /// </summary>
    /// <param name="sCameraID">摄像头编号</param>
    /// <param name="identify">通道号</param>
    /// <param name="saveFile">保存地址</param>
    public static void StartRecord(string sCameraID, int identify, string saveFile)
    {
      // The bool returned by the native call is discarded, so this method cannot report whether
      // recording started. CapturePicture, by contrast, returns the native result.
      nvs_startRecordByCode(sCameraID, identify, saveFile);
    }

    /// <summary>
    /// 停止录像
    /// </summary>
    /// <param name="sCameraID">摄像头编号</param>
    /// <param name="identify">通道号</param>
    public static void StopRecord(string sCameraID, int identify)
    {
      // As with StartRecord, the native bool result is ignored.
      nvs_stopRecordByCode(sCameraID, identify);
    }

    /// <summary>
    /// 截图
    /// </summary>
    /// <param name="sCameraCode">摄像头编号</param>
    /// <param name="sFilePath">文件路径</param>
    /// <returns>执行结果</returns>
    public static bool CapturePicture(string sCameraCode, string sFilePath)
    {
      // Returns the native success flag unchanged.
      return nvs_capturePictureByCode(sCameraCode, sFilePath);
    }

  }
}
