/*
 * Turns pan, tilt, zoom, focus, iris, preset and accessory requests into single calls on the
 * native SDKEngine entry points, with one static method per action. Continuous actions come in
 * pairs. The start method sends its command code with the enable flag false, and the stop method
 * sends the same code with true, so a caller starts on press and sends the matching stop on
 * release. Speed is never a parameter; every motion call reads the shared nGlbSpeed at call time.
 * Presets go through presetPTZWithChannel with an index instead of a speed, and the class keeps no
 * state of its own.
 */
namespace DorriRo.Video.SDK
{
    public class PTZControlEngineDirectConnect
    {
        //添加摄像机控制掺数
        private const int CAMERA_PAN_UP = 1; //上
        private const int CAMERA_PAN_DOWN = 2; //下
        private const int CAMERA_PAN_LEFT = 3; //左
        private const int CAMERA_PAN_RIGHT = 4; //右
        private const int CAMERA_FOCUS_IN = 5;
        private const int CAMERA_FOCUS_OUT = 6;
        private const int CAMERA_IRIS_IN = 7;
        private const int CAMERA_IRIS_OUT = 8;
        private const int CAMERA_ZOOM_IN = 9;
        private const int CAMERA_ZOOM_OUT = 10;
        private const int CAMERA_LIGHT_CTRL = 11;
        private const int CAMERA_BRUSH_CTRL = 12;
        private const int CAMERA_HEATER_CTRL = 13;
        private const int CAMERA_AUX_CTRL = 14;
        private const int CAMERA_AUTO_TURN = 15;

        /// <summary>
        /// Diagonal moves are sent with codes 20–23 in this class, not numbered on from 15.
        /// </summary>
        private const int CAMERA_UP_LEFT = 20; //左上
        private const int CAMERA_UP_RIGHT = 21; //右上
        private const int CAMERA_DOWN_LEFT = 22; //左下
        private const int CAMERA_DOWN_RIGHT = 23; //右下
        /// <summary>
        /// Preset command codes passed as nCmd to presetPTZWithChannel.
        /// </summary>
        private const int PTZ_PRESET_SET = 1;
        private const int PTZ_PRESET_DELETE = 2;
        private const int PTZ_PRESET_GOTO = 3;

        #region PtzControl

        /// <summary>
        /// Reads through to PTZControlEngine.nGlbSpeed on every access with no caching, so a speed
        /// change there applies to the next call here; stop calls send this speed as well.
        /// </summary>
        public static int nGlbSpeed
        {
            get
            {
                return PTZControlEngine.nGlbSpeed;
            }
        }

        public static void Lock(int nChannelID)
        {

        }

        public static void Unlock(int nChannelID)
        {

        }

        /// <summary>
        /// Sends CAMERA_ZOOM_IN (9) with the flag false. IncZOOMStop repeats code 9 with true, so
        /// the two are used as a pair on the same nIdentity and nChannel.
        /// </summary>
        public static void IncZOOM( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_ZOOM_IN, false, nGlbSpeed, nChannel);
        }

        public static void IncZOOMStop( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_ZOOM_IN, true, nGlbSpeed, nChannel);
        }

        /// <summary>
        /// Zoom out uses code 10, so its stop must be DecZOOMStop, which repeats code 10;
        /// IncZOOMStop sends code 9 instead.
        /// </summary>
        public static void DecZOOM( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_ZOOM_OUT, false, nGlbSpeed, nChannel);
        }

        public static void DecZOOMStop( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_ZOOM_OUT, true, nGlbSpeed, nChannel);
        }

        /// <summary>
        /// Iris pair: Inc sends CAMERA_IRIS_IN (7) and Dec sends CAMERA_IRIS_OUT (8), and each stop
        /// method repeats its own start's code.
        /// </summary>
        public static void IncIRIS( long nIdentity,int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_IRIS_IN, false, nGlbSpeed, nChannel);
        }

        public static void IncIRISStop( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_IRIS_IN, true, nGlbSpeed, nChannel);
        }

        public static void DecIRIS( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_IRIS_OUT, false, nGlbSpeed, nChannel);
        }

        public static void DecIRISStop( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_IRIS_OUT, true, nGlbSpeed, nChannel);
        }

        /// <summary>
        /// Focus pair with codes 5 and 6, following the same false-to-start, true-to-stop flag
        /// rule.
        /// </summary>
        public static void IncFocus( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_FOCUS_IN, false, nGlbSpeed, nChannel);
        }

        public static void IncFocusStop( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_FOCUS_IN, true, nGlbSpeed, nChannel);
        }

        public static void DecFocus( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_FOCUS_OUT, false, nGlbSpeed, nChannel);
        }

        public static void DecFocusStop(long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_FOCUS_OUT, true, nGlbSpeed, nChannel);
        }

        /// <summary>
        /// Single directions map Left to 3, Right to 4, Up to 1 and Down to 2. For example,
        /// TurnUp(id, 2) calls controlPTZSpeedWithChannel(id, 1, false, nGlbSpeed, 2).
        /// </summary>
        public static void TurnLeft( long nIdentity,  int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_PAN_LEFT, false, nGlbSpeed, nChannel);
        }

        public static void StopTurnLeft( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_PAN_LEFT, true, nGlbSpeed, nChannel);
        }

        public static void TurnRight( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_PAN_RIGHT, false, nGlbSpeed, nChannel);
        }

        public static void StopTurnRight( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_PAN_RIGHT, true, nGlbSpeed, nChannel);
        }

        public static void TurnUp( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_PAN_UP, false, nGlbSpeed, nChannel);
        }

        public static void StopTurnUp( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_PAN_UP, true, nGlbSpeed, nChannel);
        }

        public static void TurnDown( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_PAN_DOWN, false, nGlbSpeed, nChannel);
        }

        public static void StopTurnDown( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_PAN_DOWN, true, nGlbSpeed, nChannel);
        }

        /// <summary>
        /// Diagonals: LeftUp sends CAMERA_UP_LEFT (20), RightUp sends 21, LeftDown sends 22 and
        /// RightDown sends 23. Each Stop method repeats its start's code with the flag true.
        /// </summary>
        public static void TurnLeftUp( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_UP_LEFT, false, nGlbSpeed, nChannel);
        }

        public static void StopTurnLeftUp( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_UP_LEFT, true, nGlbSpeed, nChannel);
        }

        public static void TurnRightUp( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_UP_RIGHT, false, nGlbSpeed, nChannel);
        }

        public static void StopTurnRightUp( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_UP_RIGHT, true, nGlbSpeed, nChannel);
        }

        public static void TurnLeftDown( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_DOWN_LEFT, false, nGlbSpeed, nChannel);
        }

        public static void StopTurnLeftDown( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_DOWN_LEFT, true, nGlbSpeed, nChannel);
        }

        public static void TurnRightDown( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_DOWN_RIGHT, false, nGlbSpeed, nChannel);
        }

        public static void StopTurnRightDown( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_DOWN_RIGHT, true, nGlbSpeed, nChannel);
        }

        /// <summary>
        /// Automatic turning goes through the same call as a manual move, using code 15;
        /// StopAutoTurn sends code 15 with the flag true.
        /// </summary>
        public static void StartAutoTurn( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_AUTO_TURN, false, nGlbSpeed, nChannel);
        }

        public static void StopAutoTurn( long nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_AUTO_TURN, true, nGlbSpeed, nChannel);
        }

        /// <summary>
        /// Preset calls take no speed, and the native argument order puts the preset index before
        /// the channel. Go2Preset sends GOTO (3).
        /// </summary>
        public static void Go2Preset( long nIdentity, int nChannel,int nPresetIndex)
        {
            SDKEngine.presetPTZWithChannel(nIdentity, PTZ_PRESET_GOTO, nPresetIndex, nChannel);
        }

        /// <summary>
        /// Stores the current position under nPresetIndex by sending SET (1) with the same argument
        /// order as Go2Preset.
        /// </summary>
        public static void SetPreset(long nIdentity, int nChannel, int nPresetIndex)
        {
            SDKEngine.presetPTZWithChannel(nIdentity, PTZ_PRESET_SET, nPresetIndex, nChannel);
        }

        /// <summary>
        /// These accessory methods take an int identity, which C# widens to long for the native
        /// call. The wiper uses CAMERA_BRUSH_CTRL (12), with false to start and true to stop.
        /// </summary>
        public static void StartRainWash(int nIdentity,int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_BRUSH_CTRL, false, nGlbSpeed,nChannel);
        }

        public static void StopRainWash(int nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_BRUSH_CTRL, true, nGlbSpeed, nChannel);
        }

        /// <summary>
        /// Light on and off use CAMERA_LIGHT_CTRL (11) with the same flag rule; nGlbSpeed is passed
        /// even though nothing moves.
        /// </summary>
        public static void StartLight(int nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_LIGHT_CTRL, false, nGlbSpeed, nChannel);
        }

        public static void StopLight(int nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_LIGHT_CTRL, true, nGlbSpeed, nChannel);
        }

        /// <summary>
        /// StartWed and StopWed send CAMERA_HEATER_CTRL (13) with false and true respectively.
        /// </summary>
        public static void StartWed(int nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_HEATER_CTRL, false, nGlbSpeed, nChannel);
        }

        public static void StopWed(int nIdentity, int nChannel)
        {
            SDKEngine.controlPTZSpeedWithChannel(nIdentity, CAMERA_HEATER_CTRL, true, nGlbSpeed, nChannel);
        }

        #endregion



    }
}
