/*
 * Static client for a control-service DLL that drives PTZ cameras through a server. Connect2Server
 * must run first: it initializes the library with the server address and a callback, then logs in
 * with the given level, user ID and name. DisConnect logs out and uninitializes. Every command
 * funnels into ToSendData2, whose second argument carries a control type (0 for ordinary PTZ, 1
 * for lock/unlock, 2 and 3 for preset go-to and set), whose third carries a command code or preset
 * index, and whose fourth carries nGlbSpeed, an angle or packed coordinates. Its last flag is true
 * to start and false to stop. Server messages arrive in CtrlServiceCallBackFun, which hands
 * camera-angle text to glbControlResultReport.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;
using DorriRo.Service.Model;

namespace DorriRo.Video.SDK
{
    /// <summary>
    /// 提供PTZ控制的工具类，以后所有关于PTZ的操作都在此类中进行
    /// </summary>
    public class PTZControlEngine3CtrlService
    {


        /// <summary>
        /// Optional receiver for camera-angle reports; while it is null those messages are only
        /// logged. It runs inside the native callback, so any exception a handler throws is
        /// silenced by the catch there.
        /// </summary>
        public static ControlResultReporter glbControlResultReport = null;

        #region 常量定义
        /// <summary>
        /// Command codes placed in ToSendData2's third argument. The same numbers mean other things
        /// in PTZControlEngine's table (0x10 and 0x11 are lock and unlock there), so the two tables
        /// are not interchangeable.
        /// </summary>
        const int CAMERA_PAN_UP = 0x01;
        const int CAMERA_PAN_DOWN = 0x02;
        const int CAMERA_PAN_LEFT = 0x03;
        const int CAMERA_PAN_RIGHT = 0x04;
        const int CAMERA_FOCUS_IN = 0x05;
        const int CAMERA_FOCUS_OUT = 0x06;
        const int CAMERA_IRIS_IN = 0x07;
        const int CAMERA_IRIS_OUT = 0x08;
        const int CAMERA_ZOOM_IN = 0x09;
        const int CAMERA_ZOOM_OUT = 0x0A;
        const int CAMERA_LIGHT_CTRL = 0x0B;
        const int CAMERA_BRUSH_CTRL = 0x0C;
        const int CAMERA_HEATER_CTRL = 0x0D;
        const int CAMERA_AUX_CTRL = 0x0E;
        const int CAMERA_AUTO_TURN = 0x0F;
        /// <summary>
        /// Angle commands carry the angle or zoom value in the fourth argument in place of a speed.
        /// </summary>
        const int CAMERA_ANGLE_TURN_ORIGIN = 0x10;
        const int CAMERA_ANGLE_TURN_LEVEL = 0x11;
        const int CAMERA_ANGLE_TURN_VERTICAL = 0x12;
        const int CAMERA_ANGLE_TURN_ZOOM = 0x13;
        /// <summary>
        /// The diagonal codes are not in order: up-left is 0x14, down-left 0x15, up-right 0x16 and
        /// down-right 0x17.
        /// </summary>
        const int CAMERA_UP_LEFT = 0x14;
        const int CAMERA_UP_RIGHT = 0x16;
        const int CAMERA_DOWN_LEFT = 0x15;
        const int CAMERA_DOWN_RIGHT = 0x17;
        /// <summary>
        /// Used only by ZoomBy3D, one code per corner point, with First sent before Second.
        /// </summary>
        const int CAMERA_PAN_3DZoomFirst = 0x18;
        const int CAMERA_PAN_3DZoomSecond = 0x19;
        /// <summary>
        /// These preset values are passed as control types in ToSendData2's second argument, not as
        /// command codes.
        /// </summary>
        const int PTZ_PRESET_SET = 0x03;
        const int PTZ_PRESET_DELETE = -1;
        const int PTZ_PRESET_GOTO = 0x02;

        #endregion

        /// <summary>
        /// Must be a const so the DllImport attributes below can use it as an attribute argument.
        /// </summary>
        public const string cnsDllName = "XSControlClientDLL.dll";

        /// <summary>
        /// Holds Init's result only, so after a successful Init followed by a failed ToLogin it is
        /// still true.
        /// </summary>
        public static bool bGlbConnected = false;
        /// <summary>
        /// Read at every call, so a change applies to later commands from any caller. Lock, Unlock
        /// and the preset methods send it as the fourth argument as well.
        /// </summary>
        public static int nGlbSpeed = 3;


        /// <summary>
        /// Created once at type initialization, so every Connect2Server call hands Init the same
        /// delegate instance.
        /// </summary>
        private static CtrlServiceCallBackEventHandler _callBack = new CtrlServiceCallBackEventHandler(CtrlServiceCallBackFun);//定义静态变量的目的是防止托管的回调函数被偷偷析构和回收
        /// <summary>
        /// Login details cached by Connect2Server before ToLogin runs; they are stored even when
        /// Init fails.
        /// </summary>
        private static int _nUserID = 0;
        private static string _sUserName;
        private static int _nPTZLevel;

        #region DllImport

        /// <summary>
        /// Strings are marshalled as ANSI, the DllImport default, and callBackHandler receives
        /// _callBack as a native function pointer.
        /// </summary>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]//初始化
        private static extern bool Init(string inIPAddr, int inPort, //服务器IP及端口号
            CtrlServiceCallBackEventHandler callBackHandler);//事件回调函数

        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void Uninit();

        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool ToLogout();

        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool ToLogin(int nLevel, int nUserID, string UserName);


        /// <summary>
        /// Single command entry. Whatever the parameter names say, callers put the control type in
        /// Cmd, the command code or preset index in Para, and the speed, angle or packed
        /// coordinates in Speed. Start is true to begin an action and false to end it, the reverse
        /// of bControl in PTZControlEngine.
        /// </summary>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool ToSendData2(int nChanID, int Cmd, int Para, int Speed, bool Start);
        #endregion

        #region public funcs

        public static void IncZOOM(int nCameraID)
        {

            // Control type 0 marks an ordinary PTZ command. The bool result is ignored, so a
            // failed send goes unnoticed.
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_ZOOM_IN, nGlbSpeed, true);
        }

        public static void IncZOOMStop(int nCameraID)
        {
            int iCtrlType = 0;
            // The stop call repeats the start's code with Start false.
            ToSendData2(nCameraID, iCtrlType, CAMERA_ZOOM_IN, nGlbSpeed, false);

        }

        public static void DecZOOM(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_ZOOM_OUT, nGlbSpeed, true);
        }

        public static void DecZOOMStop(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_ZOOM_OUT, nGlbSpeed, false);

        }

        public static void IncIRIS(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_IRIS_IN, nGlbSpeed, true);
        }

        public static void IncIRISStop(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_IRIS_IN, nGlbSpeed, false);

        }

        public static void DecIRIS(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_IRIS_OUT, nGlbSpeed, true);
        }

        public static void DecIRISStop(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_IRIS_OUT, nGlbSpeed, false);

        }

        public static void IncFocus(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_FOCUS_IN, nGlbSpeed, true);
        }

        public static void IncFocusStop(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_FOCUS_IN, nGlbSpeed, false);

        }

        public static void DecFocus(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_FOCUS_OUT, nGlbSpeed, true);
        }

        public static void DecFocusStop(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_FOCUS_OUT, nGlbSpeed, false);
        }

        /// <summary>
        /// 连接控制服务并登录
        /// </summary>
        /// <returns>连接和登录都成功返回true</returns>
        public static bool Connect2Server(string sIP, int nPort, int nLevel, int nUserID, string sUserName)
        {
            // Init's result is stored before login; if it is false, && skips ToLogin and the
            // method returns false.
            bGlbConnected = Init(sIP, nPort, _callBack);
            _nPTZLevel = nLevel;
            _nUserID = nUserID;
            _sUserName = sUserName;
            return bGlbConnected && ToLogin(_nPTZLevel, _nUserID, _sUserName);
        }

        /// <summary>
        /// Any exception from ToLogout or Uninit is swallowed, and in that case bGlbConnected keeps its
        /// previous value.
        /// </summary>
        public static void DisConnect()
        {
            try
            {
                // Logout is issued while the library is still initialized, then Uninit runs;
                // bGlbConnected is cleared only after both return.
                ToLogout();
                Uninit();
                bGlbConnected = false;
            }
            catch (Exception)
            {
            }
        }

        private static void CtrlServiceCallBackFun(int MessageID,//消息ID类型，
            int SubMessageID,//子消息类型，目前使用头两个消息类型
            IntPtr strMessage,//转角坐标
            int nLength)//转角坐标的长度
        {
            try
            {
                // Every message ID is logged. Wrapping the body in try/catch keeps any managed
                // exception from escaping into the native caller.
                Debug.WriteLine("CtrlServiceCallBackFun:" + MessageID.ToString());
                //服务端过来的消息/服务端应答的消息
                if (MessageID == (int)MessageType.MT_CAMER_ANGLE)
                {
                    // The text is read as ANSI up to the first null byte, so nLength is not used.
                    // A zero pointer makes PtrToStringAnsi return null, which becomes an empty
                    // string.
                    string sReport = (Marshal.PtrToStringAnsi(strMessage) ?? string.Empty);
                    // Only MT_CAMER_ANGLE messages are forwarded, and only when a reporter is
                    // registered; all other IDs are just logged.
                    if (glbControlResultReport != null)
                    {
                        glbControlResultReport(sReport);
                        Debug.Print(string.Format("MessageID={0},sReport={1}", MessageID, sReport));

                    }

                }

            }
            catch (Exception) { }
        }
        //云台控制(转角):transID，JQ+" "+DQ
        public static void TurnLevelAngle(int nCameraID, int angel)
        {
            // The angle goes in the speed slot and Start is always true; the angle methods have no
            // stop counterpart.
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_ANGLE_TURN_LEVEL, angel, true);
        }
        public static void TurnVerticalAngle(int nCameraID, int angel)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_ANGLE_TURN_VERTICAL, angel, true);

        }
        public static void TurnOriginAngle(int nCameraID, int angel)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_ANGLE_TURN_ORIGIN, angel, true);
        }
        public static void TurnZoomAngle(int nCameraID, int zoom)
        {
            // Same pattern, with a zoom value in place of an angle.
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_ANGLE_TURN_ZOOM, zoom, true);
        }

        /// <summary>
        /// 开始自动旋转
        /// </summary>
        /// <param name="nCameraID"></param>
        public static void StartAutoTurn(int nCameraID)
        {
            int iCtrlType = 0;
            // Rotation runs until StopAutoTurn sends CAMERA_AUTO_TURN with Start false.
            ToSendData2(nCameraID, iCtrlType, CAMERA_AUTO_TURN, nGlbSpeed, true);
        }

        public static void StopAutoTurn(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_AUTO_TURN, nGlbSpeed, false);
        }

        public static void StartRainWash(int nSelChannelID)
        {
            int iCtrlType = 0;
            // The wiper, light and heater pairs follow the start/stop pattern with nGlbSpeed in
            // the speed slot.
            ToSendData2(nSelChannelID, iCtrlType, CAMERA_BRUSH_CTRL, nGlbSpeed, true);
        }

        public static void StopRainWash(int nSelChannelID)
        {
            int iCtrlType = 0;
            ToSendData2(nSelChannelID, iCtrlType, CAMERA_BRUSH_CTRL, nGlbSpeed, false);

        }

        public static void ZoomBy3D(int nCameraID, Point pt1, Point pt2)
        {
            int iCtrlType = 0;
            // Each point is divided by 10 and packed as X*256 + Y, so (640,360) becomes 64*256 +
            // 36 = 16420. X and Y stay separate only while Y/10 is below 256, that is while Y is
            // under 2560. Unlike PTZControlEngine.ZoomBy3D, no edge values are sent.
            ToSendData2(nCameraID, iCtrlType, CAMERA_PAN_3DZoomFirst, pt1.X / 10 * 256 + pt1.Y / 10, true);
            ToSendData2(nCameraID, iCtrlType, CAMERA_PAN_3DZoomSecond, pt2.X / 10 * 256 + pt2.Y / 10, true);
        }

        public static void StartLight(int nSelChannelID)
        {
            int iCtrlType = 0;
            ToSendData2(nSelChannelID, iCtrlType, CAMERA_LIGHT_CTRL, nGlbSpeed, true);
        }

        public static void StopLight(int nSelChannelID)
        {
            int iCtrlType = 0;
            ToSendData2(nSelChannelID, iCtrlType, CAMERA_LIGHT_CTRL, nGlbSpeed, false);

        }

        public static void StartWed(int nSelChannelID)
        {
            int iCtrlType = 0;
            // Sends CAMERA_HEATER_CTRL; StopWed ends it with the same code.
            ToSendData2(nSelChannelID, iCtrlType, CAMERA_HEATER_CTRL, nGlbSpeed, true);
        }

        public static void StopWed(int nSelChannelID)
        {
            int iCtrlType = 0;
            ToSendData2(nSelChannelID, iCtrlType, CAMERA_HEATER_CTRL, nGlbSpeed, false);

        }
        /// <summary>
        /// 上锁一个镜头
        /// </summary>
        /// <param name="nChannelID"></param>
        public static void Lock(int nChannelID)
        {
            int iCtrlType = 1;//下端设备
            // Lock uses control type 1 with the CAMERA_ZOOM_IN code and Start true. It and Unlock
            // are the only commands whose result is checked: a false result becomes an Exception
            // naming the channel.
            bool bResult = ToSendData2(nChannelID, iCtrlType, CAMERA_ZOOM_IN, nGlbSpeed, true);
            if (!bResult)
            {
                throw (new Exception(string.Format("锁定镜头{0}对应的云台失败", nChannelID)));
            }
        }
        /// <summary>
        /// 解锁
        /// </summary>
        /// <param name="nChannelID"></param>
        public static void Unlock(int nChannelID)
        {
            int iCtrlType = 1;//下端设备
            // Same code and control type as Lock, but with Start false; a false result throws.
            bool bResult = ToSendData2(nChannelID, iCtrlType, CAMERA_ZOOM_IN, nGlbSpeed, false);
            if (!bResult)
            {
                throw (new Exception(string.Format("解锁镜头{0}对应的云台失败", nChannelID)));
            }
        }


        #region 让PTZ转动
        public static void TurnLeft(int nCameraID)
        {
            int iCtrlType = 0;
            // Panning continues until the matching Stop method sends the same code with Start
            // false.
            ToSendData2(nCameraID, iCtrlType, CAMERA_PAN_LEFT, nGlbSpeed, true);
        }
        public static void StopTurnLeft(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_PAN_LEFT, nGlbSpeed, false);
        }
        public static void TurnRight(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_PAN_RIGHT, nGlbSpeed, true);
        }
        public static void StopTurnRight(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_PAN_RIGHT, nGlbSpeed, false);
        }

        public static void TurnUp(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_PAN_UP, nGlbSpeed, true);
        }
        public static void StopTurnUp(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_PAN_UP, nGlbSpeed, false);

        }

        public static void TurnDown(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_PAN_DOWN, nGlbSpeed, true);
        }
        public static void StopTurnDown(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_PAN_DOWN, nGlbSpeed, false);

        }

        //左上
        public static void TurnLeftUp(int nCameraID)
        {
            int iCtrlType = 0;
            // Diagonal codes are not in name order, so the stop must reuse CAMERA_UP_LEFT exactly.
            ToSendData2(nCameraID, iCtrlType, CAMERA_UP_LEFT, nGlbSpeed, true);
        }
        public static void StopTurnLeftUp(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_UP_LEFT, nGlbSpeed, false);

        }
        //右上
        public static void TurnRightUp(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_UP_RIGHT, nGlbSpeed, true);
        }
        public static void StopTurnRightUp(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_UP_RIGHT, nGlbSpeed, false);

        }
        //左下
        public static void TurnLeftDown(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_DOWN_LEFT, nGlbSpeed, true);

        }
        public static void StopTurnLeftDown(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_DOWN_LEFT, nGlbSpeed, false);

        }
        //右下
        public static void TurnRightDown(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_DOWN_RIGHT, nGlbSpeed, true);
        }
        public static void StopTurnRightDown(int nCameraID)
        {
            int iCtrlType = 0;
            ToSendData2(nCameraID, iCtrlType, CAMERA_DOWN_RIGHT, nGlbSpeed, false);
        }

        #endregion

        /// <summary>
        /// 切换至预置点
        /// </summary>
        /// <param name="nChannelID">云台镜头号</param>
        /// <param name="nPresetIndex">预置点</param>
        public static void Go2Preset(int nChannelID, int nPresetIndex)
        {
            int iCtrlType = PTZ_PRESET_GOTO;
            // Control type PTZ_PRESET_GOTO (2) carries the action and the preset index sits in the
            // command slot. Start is false and the result is ignored.
            ToSendData2(nChannelID, iCtrlType, nPresetIndex, nGlbSpeed, false);
        }

        /// <summary>
        /// 设置预置点
        /// </summary>
        /// <param name="nChannelID"></param>
        /// <param name="nPresetIndex"></param>
        public static void SetPreset(int nChannelID, int nPresetIndex)
        {
            int iCtrlType = PTZ_PRESET_SET;
            // Same layout, but with control type PTZ_PRESET_SET (3).
            ToSendData2(nChannelID, iCtrlType, nPresetIndex, nGlbSpeed, false);
        }


        #endregion
    }


    /// <summary>
    /// Plain holder whose nLoginID starts at -1 and bIsSetPlayWnd at false until a caller assigns
    /// them.
    /// </summary>
    public class HsServerLoginResult
    {
        public int nLoginID = -1;
        public bool bIsSetPlayWnd = false;
    }
}
