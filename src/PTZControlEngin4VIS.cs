/*
 * Sends pan, tilt, zoom, iris, focus, auto-cruise, wiper, light and heater commands and preset
 * moves for a camera through the native ClientVisDLL library. ConnectVisServer opens the server
 * link and records the outcome in bGlbConnected. The camera and preset methods forward to
 * controlVisPTZ or presetVisPTZ, and each controlVisPTZ call carries the shared nGlbSpeed. Each
 * motion or device has a start/stop pair that sends one command code and differs only in the last
 * flag: false in the start method, true in the Stop method. The native bool results are not
 * returned to callers.
 */
using System;
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK
{
    /// <summary>
    /// 云台控制算法引擎--V5平台
    /// 应用场景堪忧=希望独立于播放引擎的云台控制
    /// </summary>
    public class PTZControlEngin4VIS
    {

        #region CPP中的常量
        //视频云台控制命令
        private const int CAMERA_PAN_UP = 1;        //云台上仰
        /// <summary>
        /// These codes, 1 to 15, are passed unchanged as nCmd to controlVisPTZ, and each start/stop
        /// pair reuses one of them, so renumbering a constant changes what both halves of the pair
        /// send.
        /// </summary>
        private const int CAMERA_PAN_DOWN = 2;      //云台下俯
        private const int CAMERA_PAN_LEFT = 3;     //云台左转
        private const int CAMERA_PAN_RIGHT = 4;    //云台右转
        private const int CAMERA_FOCUS_IN = 5;       //焦距变小
        private const int CAMERA_FOCUS_OUT = 6;      //焦距变大
        private const int CAMERA_IRIS_IN = 7;       //光圈变大
        private const int CAMERA_IRIS_OUT = 8;      //光圈变小
        private const int CAMERA_ZOOM_IN = 9;        //镜头拉远
        private const int CAMERA_ZOOM_OUT = 10;      //镜头拉近

        /// <summary>
        /// The library is loaded when one of the three imported functions is first called. If it
        /// cannot be loaded, the runtime throws DllNotFoundException, which ConnectVisServer
        /// catches and the command methods let through to their callers.
        /// </summary>
        private const string cnsVISDllName = "ClientVisDLL.dll";

        private const int CAMERA_LIGHT_CTRL = 11;  //灯光控制
        private const int CAMERA_BRUSH_CTRL = 12;  //雨刷控制
        private const int CAMERA_HEATER_CTRL = 13; //加热器控制
        private const int CAMERA_AUX_CTRL = 14;      //辅助设备控制
        /// <summary>
        /// Used for both starting and stopping the cruise: StopAutoTurn sends this same code, 15,
        /// with the flag set to true.
        /// </summary>
        private const int CAMERA_AUTO_TURN = 15;    //开始自动巡航

        //预置位控制命令
        private const int PTZ_PRESET_SET = 1;         //设置预制
        /// <summary>
        /// Preset codes are numbered apart from the camera codes and go as nCmd to presetVisPTZ, so
        /// 1 means set preset there while 1 means pan up for controlVisPTZ.
        /// </summary>
        private const int PTZ_PRESET_DELETE = 2;      //删除预制
        private const int PTZ_PRESET_GOTO = 3;        //转到预制

        #endregion


        #region DLL
        /// <summary>
        /// 连接V5视频平台
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        [DllImport(cnsVISDllName)]
        static extern bool connectServer(string ip, int port);

        /// <summary>
        /// pto控制库
        /// </summary>
        /// <param name="nCamera"></param>
        /// <param name="nCmd"></param>
        /// <param name="nSpeed"></param>
        /// <param name="user"></param>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        [DllImport(cnsVISDllName)]
        static extern bool controlVisPTZ(int nCamera, int nCmd, int nSpeed, VisPTZUserInfo user, bool bEnable);

        /// <summary>
        /// 预设位
        /// </summary>
        /// <param name="nCamera"></param>
        /// <param name="nCmd"></param>
        /// <param name="nIndex"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        [DllImport(cnsVISDllName)]
        static extern bool presetVisPTZ(int nCamera, int nCmd, int nIndex, VisPTZUserInfo user);
        #endregion

        /// <summary>
        /// Holds the outcome of the latest ConnectVisServer call: the native result, or false when
        /// that call threw.
        /// </summary>
        public static bool bGlbConnected = false;

        /// <summary>
        /// Speed sent with every controlVisPTZ call, start and stop alike. Because it is public and
        /// static, a change made anywhere applies to all cameras from the next command on. Preset
        /// calls do not send it.
        /// </summary>
        public static int nGlbSpeed = 3;


        /// <summary>
        /// The result is reported only through bGlbConnected; the method returns nothing and lets
        /// no exception out.
        /// </summary>
        public static void ConnectVisServer(string ip, int port)
        {
            try
            {
                // Any exception here is swallowed, including a failure to load the DLL, and
                // bGlbConnected is then false.
                bGlbConnected = connectServer(ip, port);
            }
            catch (Exception)
            {
                // Reset explicitly so that a true left by an earlier successful connect does not
                // survive a failed reconnect.
                bGlbConnected = false;
            }
        }
        /// <summary>
        /// Starts zooming with code 9 and the flag false. IncZOOMStop sends code 9 with the flag
        /// true, so both calls need the same camera ID to act on the same camera.
        /// </summary>
        public static void IncZOOM(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_ZOOM_IN, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void IncZOOMStop(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_ZOOM_IN, nGlbSpeed, visPtzUserInfo, true);
        }
        /// <summary>
        /// Mirror of IncZOOM using CAMERA_ZOOM_OUT (10); DecZOOMStop sends 10 with the flag true.
        /// </summary>
        public static void DecZOOM(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_ZOOM_OUT, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void DecZOOMStop(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_ZOOM_OUT, nGlbSpeed, visPtzUserInfo, true);
        }
        /// <summary>
        /// In the iris pairs, IncIRIS and IncIRISStop send code 7, and DecIRIS and DecIRISStop send
        /// code 8.
        /// </summary>
        public static void IncIRIS(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_IRIS_IN, nGlbSpeed, visPtzUserInfo, false);

        }
        public static void IncIRISStop(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_IRIS_IN, nGlbSpeed, visPtzUserInfo, true);
        }
        public static void DecIRIS(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_IRIS_OUT, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void DecIRISStop(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_IRIS_OUT, nGlbSpeed, visPtzUserInfo, true);
        }
        /// <summary>
        /// 近焦距(放大)
        /// </summary>
        /// <param name="sDvrIP"></param>
        /// <param name="nCameraID"></param>
        /// <param name="visPtzUserInfo"></param>
        public static void IncFocus(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            // sDvrIP is accepted but not passed on: only the camera ID, code 5, nGlbSpeed, the
            // user info and the flag reach controlVisPTZ. The same holds for every method here
            // that takes sDvrIP.
            controlVisPTZ(nCameraID, CAMERA_FOCUS_IN, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void IncFocusStop(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_FOCUS_IN, nGlbSpeed, visPtzUserInfo, true);
        }
        /// <summary>
        /// 远焦距(缩小)
        /// </summary>
        /// <param name="sDvrIP"></param>
        /// <param name="nCameraID"></param>
        /// <param name="visPtzUserInfo"></param>
        public static void DecFocus(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_FOCUS_OUT, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void DecFocusStop(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_FOCUS_OUT, nGlbSpeed, visPtzUserInfo, true);
        }
        /// <summary>
        /// Pan uses left (3) and right (4), each paired with a Stop method that sends the same code
        /// with the flag true.
        /// </summary>
        public static void TurnLeft(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_PAN_LEFT, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void StopTurnLeft(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {

            controlVisPTZ(nCameraID, CAMERA_PAN_LEFT, nGlbSpeed, visPtzUserInfo, true);
        }
        public static void TurnRight(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_PAN_RIGHT, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void StopTurnRight(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_PAN_RIGHT, nGlbSpeed, visPtzUserInfo, true);
        }
        public static void TurnUp(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {

            controlVisPTZ(nCameraID, CAMERA_PAN_UP, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void StopTurnUp(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_PAN_UP, nGlbSpeed, visPtzUserInfo, true);
        }
        /// <summary>
        /// Unlike StopTurnDown and the other motion methods, TurnDown takes no sDvrIP, so its start
        /// and stop calls have different parameter lists.
        /// </summary>
        public static void TurnDown(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {

            controlVisPTZ(nCameraID, CAMERA_PAN_DOWN, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void StopTurnDown(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {

            controlVisPTZ(nCameraID, CAMERA_PAN_DOWN, nGlbSpeed, visPtzUserInfo, true);
        }
        /// <summary>
        /// Starts auto cruise with code 15. StopAutoTurn sends 15 again with the flag true rather
        /// than a separate stop code.
        /// </summary>
        public static void StartAutoTurn(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {

            controlVisPTZ(nCameraID, CAMERA_AUTO_TURN, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void StopAutoTurn(string sDvrIP, int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_AUTO_TURN, nGlbSpeed, visPtzUserInfo, true);
        }

        public static void Go2Preset(int nCameraID, int nChannelID, int nPresetIndex, VisPTZUserInfo visPtzUserInfo)
        {
            // nCameraID and nPresetIndex are passed to the native call. nChannelID is not.
            presetVisPTZ(nCameraID, PTZ_PRESET_GOTO, nPresetIndex, visPtzUserInfo);
        }
        /// <summary>
        /// Sends PTZ_PRESET_SET with nPresetIndex as the native nIndex. As in Go2Preset, nChannelID
        /// is not passed, so the preset is addressed by nCameraID alone.
        /// </summary>
        public static void SetPreset(int nCameraID, int nChannelID, int nPresetIndex, VisPTZUserInfo visPtzUserInfo)
        {
            presetVisPTZ(nCameraID, PTZ_PRESET_SET, nPresetIndex, visPtzUserInfo);
        }
        /// <summary>
        /// 开始视频雨刷
        /// </summary>
        /// <param name="nCameraID"></param>
        /// <param name="visPtzUserInfo"></param>
        public static void StartRainWash(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            // Wiper start (code 12). The light and heater methods below also take no sDvrIP and
            // follow the same pattern: flag false to start, true to stop.
            controlVisPTZ(nCameraID, CAMERA_BRUSH_CTRL, nGlbSpeed, visPtzUserInfo, false);

        }
        public static void StopRainWash(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_BRUSH_CTRL, nGlbSpeed, visPtzUserInfo, true);
        }
        public static void StartLight(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_LIGHT_CTRL, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void StopLight(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {
            controlVisPTZ(nCameraID, CAMERA_LIGHT_CTRL, nGlbSpeed, visPtzUserInfo, true);
        }
        /// <summary>
        /// StartWed and StopWed send CAMERA_HEATER_CTRL (13).
        /// </summary>
        public static void StartWed(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {

            controlVisPTZ(nCameraID, CAMERA_HEATER_CTRL, nGlbSpeed, visPtzUserInfo, false);
        }
        public static void StopWed(int nCameraID, VisPTZUserInfo visPtzUserInfo)
        {

            controlVisPTZ(nCameraID, CAMERA_HEATER_CTRL, nGlbSpeed, visPtzUserInfo, true);

        }
        public static void Lock(int nChannelID)
        {
        }
        public static void Unlock(int nChannelID)
        {
        }
    }
}
