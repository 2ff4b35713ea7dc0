/*
 * Sends PTZ, preset, wiper, light and heater commands to devices through cdecl calls into the
 * native XSStreamPlayLib library, each addressed by a login handle. The handle lives in the shared
 * static nLonginID. Connect2HS in StreamPlayEngine4HS sets it on each successful new login. Each
 * method that takes sDvrIP looks the IP up in StreamPlayEngine4HS.glbDictHsIP2ID, copies that
 * entry's nLoginID into nLonginID and then calls the library. The zoom, iris, wiper, light and
 * heater methods take no IP and send to whatever handle was stored last, so their target depends
 * on call order.
 */
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK
{
    /// <summary>
    /// 云台控制算法引擎--海视
    /// 应用场景堪忧=希望独立于播放引擎的云台控制
    /// </summary>
    public class PTZControlEngine4HS
    {
        #region CPP中的常量------
        //视频云台控制命令
        private const int CAMERA_PAN_UP = 1;        //云台上仰
        /// <summary>
        /// These codes use the same numbering as the VIS engine. Each value goes unchanged into
        /// nCmd of nvs_controlCameraSpeedByDVR, and every start/stop pair sends one code with
        /// bEnable false in the start method and true in the Stop method.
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
        private const int CAMERA_LIGHT_CTRL = 11;  //灯光控制
        private const int CAMERA_BRUSH_CTRL = 12;  //雨刷控制
        private const int CAMERA_HEATER_CTRL = 13; //加热器控制
        private const int CAMERA_AUX_CTRL = 14;      //辅助设备控制
        private const int CAMERA_AUTO_TURN = 15;    //开始自动巡航
        //预置位控制命令
        private const int PTZ_PRESET_SET = 1;         //设置预制点
        private const int PTZ_PRESET_DELETE = 2;      //删除预制点
        /// <summary>
        /// Preset codes go into nCmd of nvs_presetPTZByDVR and are numbered apart from the camera
        /// codes, so 1 there means set preset, not pan up.
        /// </summary>
        private const int PTZ_PRESET_GOTO = 3;        //转到预制点
        #endregion
        /// <summary>
        /// 全局速度
        /// </summary>
        public static int nGlbSpeed = 3;
        /// <summary>
        /// 海视登录句柄
        /// </summary>
        public static int nLonginID;

        #region DLL导入的方法
        /// <summary>
        /// 用户控制DVR的镜头
        /// </summary>
        /// <param name="identify">与服务器的连接标识</param>
        /// <param name="nChannelID">通道索引</param>
        /// <param name="nCmd">镜头控制命令</param>
        /// <param name="bEnable">是否使能</param>
        /// <param name="nSpeed">速度</param>
        /// <returns></returns>
        [DllImport("XSStreamPlayLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool nvs_controlCameraSpeedByDVR(int identify, int nChannelID, int nCmd, bool bEnable, int nSpeed, int nChannelIndex);

        /// <summary>
        /// 控制DVR镜头的预置位
        /// </summary>
        /// <param name="identify">与服务器的连接标识</param>
        /// <param name="nCameraID">设备上摄像头的ID,nTransPTZIndex为非0时，表示设备序号</param>
        /// <param name="nCmd">镜头控制命令：转到预置点、设置预置点、删除预置点</param>
        /// <param name="nTransPTZIndex">通道索引</param>
        /// <returns></returns>
        [DllImport("XSStreamPlayLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool nvs_presetPTZByDVR(int identify, int nCameraID, int nCmd, int nTransPTZIndex);
        #endregion
        /// <summary>
        /// 镜头拉远
        /// </summary>
        /// <param name="nCameraID"></param>
        public static void IncZOOM(int nCameraID)
        {
            // There is no IP lookup, so the command goes to the current nLonginID. For example,
            // after logging in to device A (handle 5) and then B (handle 7), nLonginID is 7 and
            // IncZOOM(2) reaches B. A later TurnLeft with A's IP sets it back to 5, so the next
            // IncZOOM(2) reaches A.
            nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_ZOOM_IN, false, nGlbSpeed, nCameraID);
        }
        public static void IncZOOMStop(int nCameraID)
        {
            // The camera ID is sent both as the channel argument and as the trailing
            // nChannelIndex; every camera-command wrapper in this class does the same.
            nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_ZOOM_IN, true, nGlbSpeed, nCameraID);
        }
        public static void DecZOOM(int nCameraID)
        {
            // Zoom out uses code 10. Each Stop method repeats its start call with only bEnable
            // changed to true.
            nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_ZOOM_OUT, false, nGlbSpeed, nCameraID);
        }
        public static void DecZOOMStop(int nCameraID)
        {
            nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_ZOOM_OUT, true, nGlbSpeed, nCameraID);
        }
        public static void IncIRIS(int nCameraID)
        {
            // Iris open and close use codes 7 and 8 and, like zoom, rely on the handle already
            // held in nLonginID.
            nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_IRIS_IN, false, nGlbSpeed, nCameraID);
        }
        public static void IncIRISStop(int nCameraID)
        {
            nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_IRIS_IN, true, nGlbSpeed, nCameraID);
        }
        public static void DecIRIS(int nCameraID)
        {
            nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_IRIS_OUT, false, nGlbSpeed, nCameraID);
        }
        public static void DecIRISStop(int nCameraID)
        {
            nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_IRIS_OUT, true, nGlbSpeed, nCameraID);
        }
        /// <summary>
        /// 近焦距(放大)
        /// </summary>
        /// <param name="sDvrIP"></param>
        /// <param name="nCameraID"></param>
        public static void IncFocus(string sDvrIP, int nCameraID)
        {
            // ContainsKey guards the indexer below, which would throw KeyNotFoundException for an
            // unknown IP. With the guard, an unknown IP sends nothing and leaves nLonginID
            // unchanged.
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                // The handle is written to the shared field, not a local, so this also retargets
                // later zoom, iris, wiper, light and heater calls to this device.
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_FOCUS_IN, false, nGlbSpeed, nCameraID);

            }
        }
        public static void IncFocusStop(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_FOCUS_IN, true, nGlbSpeed, nCameraID);

            }
        }
        /// <summary>
        /// 焦距远(缩小)
        /// </summary>
        /// <param name="sDvrIP"></param>
        /// <param name="nCameraID"></param>
        public static void DecFocus(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_FOCUS_OUT, false, nGlbSpeed, nCameraID);

            }
        }
        public static void DecFocusStop(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_FOCUS_OUT, true, nGlbSpeed, nCameraID);

            }
        }
        /// <summary>
        /// The pan, tilt and auto-cruise methods below follow the same lookup-then-send steps as
        /// IncFocus. Their codes are 3 for left, 4 for right, 1 for up, 2 for down and 15 for
        /// cruise.
        /// </summary>
        public static void TurnLeft(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_PAN_LEFT, false, nGlbSpeed, nCameraID);

            }
        }
        public static void StopTurnLeft(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_PAN_LEFT, true, nGlbSpeed, nCameraID);

            }

        }
        public static void TurnRight(string sDvrIP, int nCameraID)
        {

            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_PAN_RIGHT, false, nGlbSpeed, nCameraID);

            }

        }
        public static void StopTurnRight(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_PAN_RIGHT, true, nGlbSpeed, nCameraID);

            }
        }
        public static void TurnUp(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_PAN_UP, false, nGlbSpeed, nCameraID);

            }
        }
        public static void StopTurnUp(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_PAN_UP, true, nGlbSpeed, nCameraID);

            }
        }
        public static void TurnDown(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_PAN_DOWN, false, nGlbSpeed, nCameraID);

            }
        }
        public static void StopTurnDown(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_PAN_DOWN, true, nGlbSpeed, nCameraID);

            }
        }
        /// <summary>
        /// Cruise is stopped by StopAutoTurn, which sends code 15 again with bEnable true.
        /// </summary>
        public static void StartAutoTurn(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_AUTO_TURN, false, nGlbSpeed, nCameraID);

            }
        }
        public static void StopAutoTurn(string sDvrIP, int nCameraID)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_AUTO_TURN, true, nGlbSpeed, nCameraID);

            }
        }

        /// <summary>
        /// Arguments reach nvs_presetPTZByDVR in this order: the handle, nChannelID in the
        /// camera-ID slot, PTZ_PRESET_GOTO, then nPresetIndex in the slot the import names
        /// nTransPTZIndex. Unlike the camera wrappers, these calls send no speed.
        /// </summary>
        public static void Go2Preset(string sDvrIP, int nChannelID, int nPresetIndex)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_presetPTZByDVR(nLonginID, nChannelID, PTZ_PRESET_GOTO, nPresetIndex);
            }
        }
        /// <summary>
        /// Same steps as Go2Preset with PTZ_PRESET_SET; nothing is sent when the IP is not in the
        /// map.
        /// </summary>
        public static void SetPreset(string sDvrIP, int nChannelID, int nPresetIndex)
        {
            if (StreamPlayEngine4HS.glbDictHsIP2ID.ContainsKey(sDvrIP))
            {
                nLonginID = StreamPlayEngine4HS.glbDictHsIP2ID[sDvrIP].nLoginID;
                nvs_presetPTZByDVR(nLonginID, nChannelID, PTZ_PRESET_SET, nPresetIndex);
            }
        }
        /// <summary>
        /// With no IP parameter, the wiper command goes to the handle left in nLonginID.
        /// StreamPlayEngine4HS.Disconnect empties the map but leaves nLonginID as it was. After
        /// that, these methods still send with the old handle, while the IP-based ones send
        /// nothing.
        /// </summary>
        public static void StartRainWash(int nCameraID)
        {
            nvs_controlCameraSpeedByDVR(nLonginID, nCameraID, CAMERA_BRUSH_CTRL, false, nGlbSpeed, nCameraID);
        }
        /// <summary>
        /// The parameter here is named nSelChannelID but is used exactly as nCameraID is elsewhere,
        /// as both channel and channel index.
        /// </summary>
        public static void StopRainWash(int nSelChannelID)
        {
            nvs_controlCameraSpeedByDVR(nLonginID, nSelChannelID, CAMERA_BRUSH_CTRL, true, nGlbSpeed, nSelChannelID);
        }
        public static void StartLight(int nSelChannelID)
        {
            nvs_controlCameraSpeedByDVR(nLonginID, nSelChannelID, CAMERA_LIGHT_CTRL, false, nGlbSpeed, nSelChannelID);
        }
        public static void StopLight(int nSelChannelID)
        {
            nvs_controlCameraSpeedByDVR(nLonginID, nSelChannelID, CAMERA_LIGHT_CTRL, true, nGlbSpeed, nSelChannelID);
        }
        /// <summary>
        /// StartWed and StopWed send CAMERA_HEATER_CTRL (13), with bEnable false and true
        /// respectively.
        /// </summary>
        public static void StartWed(int nSelChannelID)
        {
            nvs_controlCameraSpeedByDVR(nLonginID, nSelChannelID, CAMERA_HEATER_CTRL, false, nGlbSpeed, nSelChannelID);
        }
        public static void StopWed(int nSelChannelID)
        {
            nvs_controlCameraSpeedByDVR(nLonginID, nSelChannelID, CAMERA_HEATER_CTRL, true, nGlbSpeed, nSelChannelID);
        }
        public static void Lock(int nChannelID)
        {
        }
        public static void Unlock(int nChannelID)
        {
        }
    }
}
