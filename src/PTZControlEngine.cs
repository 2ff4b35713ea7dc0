/*
 * Static wrapper that turns PTZ requests into calls on a native streaming library. Nearly every
 * public method forwards the camera ID, a fixed command code and the shared nGlbSpeed to
 * nvs_controlCameraSpeed. The preset methods go through nvs_TransPTZ instead, and SerialSend goes
 * through nvs_serialSend. Movement, zoom, focus, iris, wiper, light and heater come in start/stop
 * pairs that send the same code: the start call passes false as the third argument and the stop
 * call passes true, so each start needs its matching stop. The electronic-enlarge, linkage and
 * 3D-zoom methods pack four bytes into the int speed slot in place of a speed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK
{
    /// <summary>
    /// 对以前的PTZ命令进行封装，以后所有关于PTZ的操作都在此类中进行
    /// </summary>
    public class PTZControlEngine
    {
        #region 常量定义
        /// <summary>
        /// Command codes sent as nCmd to nvs_controlCameraSpeed, and each start/stop pair reuses
        /// one code. The diagonal codes are not in name order (up-left 0x14, down-left 0x15,
        /// up-right 0x16, down-right 0x17), so match them by name, not by position.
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
        const int CAMERA_AUTO_Lock = 0x10;
        const int CAMERA_AUTO_UnLock = 0x11;
        const int CAMERA_UP_LEFT = 0x14;
        const int CAMERA_UP_RIGHT = 0x16;
        const int CAMERA_DOWN_LEFT = 0x15;
        const int CAMERA_DOWN_RIGHT = 0x17;
        const int CAMERA_GUNBALL_LINKAGE = 27;//枪球联动

        /// <summary>
        /// Preset operation codes passed as nCmd to nvs_TransPTZ by SetPreset, DeletePreset and
        /// Go2Preset.
        /// </summary>
        const int PTZ_PRESET_SET = 0x01;
        const int PTZ_PRESET_DELETE = 0x02;
        const int PTZ_PRESET_GOTO = 0x03;

        #endregion

        /// <summary>
        /// Read at every call rather than captured, so a change applies to all later commands from
        /// any caller, stop commands included.
        /// </summary>
        public static int nGlbSpeed = 4;

        #region DllImport
        /// <summary>
        /// Central native entry. nCmd picks the operation, bControl is false to start and true to
        /// stop in every caller here, and nSpeed carries either nGlbSpeed or a packed four-byte
        /// value. Every caller in this class discards the bool result.
        /// </summary>
        [DllImport("XSStreamPlayLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_controlCameraSpeed(int nCameraID, int nCmd, bool bControl, int nSpeed);

        [DllImport("XSStreamPlayLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_cancelControlCamera(IntPtr hWnd, int nCameraID);
        [DllImport("XSStreamPlayLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_controlCameraSpeedByDVR(int nCameraID, int nCmd, bool bEnable, int nSpeed);

        /// <summary>
        /// Takes two buffers, each with an explicit length; SerialSend fills only the first and
        /// passes null with length 0 for the second.
        /// </summary>
        [DllImport("XSStreamPlayLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_serialSend(int nCameraID, byte[] cmd1, int nLen1, byte[] cmd2, int nLen2);

        /// <summary>
        /// 捕获图像
        /// </summary>
        /// <param name="nCameraID">摄像机ID</param>
        /// <param name="sFileName">文件名</param>
        /// <returns></returns>
        [DllImport("XSStreamPlayLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_capturePictureEx(int nCameraID, string sFileName);

        /// <summary>
        /// 透明PTZ命令
        /// </summary>
        /// <param name="nCameraID">摄像机ID</param>
        /// <param name="nCmd">云台命令 1：SET, 2：DEL, 3：GOTO</param>
        /// <param name="nTransPTZIndex">预置点ID</param>
        /// <returns></returns>
       [DllImport("XSStreamPlayLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_TransPTZ(int nCameraID, int nCmd, int nTransPTZIndex);

      [DllImport("XSStreamPlayLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool nvs_setCompress(int nCameraID, string sCompressInfo);

        #endregion
        #region public funcs
        /// <summary>
        /// 上锁
        /// </summary>
        /// <param name="nChannelID"></param>
        public static void Lock(int nChannelID)
        {
            // Forwards to Lock(int, bool) with true, which sends CAMERA_AUTO_Lock once.
            Lock(nChannelID, true);
        }

        public static void Unlock(int nChannelID)
        {
            // Forwards with false, which sends CAMERA_AUTO_UnLock once.
            Lock(nChannelID, false);
        }

        public static void IncZOOM(int nCameraID)
        {
            // Starts zooming in at nGlbSpeed; the action runs until IncZOOMStop sends the same
            // code with true.
            nvs_controlCameraSpeed(nCameraID, CAMERA_ZOOM_IN, false, nGlbSpeed);
        }
        public static void IncZOOMStop(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_ZOOM_IN, true, nGlbSpeed);
        }
        /// <summary>
        /// 开始电子放大
        /// </summary>
        /// <param name="nCameraID"></param>
        /// <param name="intx"></param>
        /// <param name="inty"></param>
        /// <param name="intxEnd"></param>
        /// <param name="intyEnd"></param>
        /// <param name="rectintX"></param>
        /// <param name="rectintY"></param>
        /// <param name="rectintXEnd"></param>
        /// <param name="rectintYEnd"></param>
        public static void  StartElectronicsEnlarge(int nCameraID, double intx,double inty,double intxEnd,double intyEnd, double rectintX, double rectintY, double rectintXEnd, double rectintYEnd)
        {
            // Rejects an empty or inverted player rectangle, which also keeps the divisions below
            // from dividing by zero. Bad input is only written to debug output: nothing is sent
            // and no error reaches the caller.
            if (intxEnd - intx > 0 && intyEnd - inty > 0)
            {
                double playerWidth = intxEnd - intx;double playerHeight = intyEnd - inty;
                byte[] b = new byte[4];
                // Each coordinate is scaled to 0..255 of the player size. With a 0..800 by 0..600
                // player and a rectangle from 200,150 to 600,450, the bytes are 63, 63, 191, 191,
                // with the cast truncating the fractions. Rectangle coordinates are divided by
                // width and height alone, so intx and inty matter only through that size.
                b[0] = (byte)(rectintX * 255 / playerWidth);
                b[1] = (byte)(rectintY * 255 / playerHeight);
                b[2] = (byte)(rectintXEnd * 255 / playerWidth);
                b[3] = (byte)(rectintYEnd * 255 / playerHeight);
                // BitConverter uses the machine byte order. On a little-endian host b[0] becomes
                // the lowest byte, so 63, 63, 191, 191 gives 0xBFBF3F3F, a negative int, which is
                // passed unchanged as the speed argument.
                int n = BitConverter.ToInt32(b, 0);
                // Command 26 has no named constant; the packed rectangle travels in the speed slot
                // with bControl false, and there is no stop call.
                nvs_controlCameraSpeed(nCameraID, 26, false, n);
            }
            else
            {
                Debug.Write("输入数值异常");
            }
          
        }
        public static void PZTByGunBallLinkage(int nCameraID,double x,double y, double playerWidth,double playerHeight)
        {
            // Only a point is packed here: x and y are scaled to 0..255 of the player size and the
            // top two bytes stay zero. For x=400, y=300 in an 800 by 600 player, both bytes are
            // 127 (127.5 truncated), which gives 32639 on a little-endian host.
            byte[] b = new byte[4];
            b[0] = (byte)(x * 255 / playerWidth);
            b[1] = (byte)(y * 255 / playerHeight);
            b[2] = 0;
            b[3] = 0;
            int n = BitConverter.ToInt32(b, 0);
            nvs_controlCameraSpeed(nCameraID, CAMERA_GUNBALL_LINKAGE, false, n);
            Debug.WriteLine(string.Format("枪球联动坐标{0},{1},{2},{3},{4}",x,y, playerWidth, playerHeight, n));
        }

        /// <summary>
        /// Lock and unlock use two separate codes, each sent once with bControl false, so neither
        /// has a stop counterpart.
        /// </summary>
        public static void Lock(int nCameraID,bool isLock)
        {
            if (isLock)
            {
                nvs_controlCameraSpeed(nCameraID, CAMERA_AUTO_Lock,false, nGlbSpeed);
                    
            }
            else
            {
                nvs_controlCameraSpeed(nCameraID, CAMERA_AUTO_UnLock, false, nGlbSpeed);
            }
        }
        public static void DecZOOM(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_ZOOM_OUT, false, nGlbSpeed);
        }
        /// <summary>
        /// Stops zooming out by repeating CAMERA_ZOOM_OUT with true.
        /// </summary>
        public static void DecZOOMStop(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_ZOOM_OUT,true, nGlbSpeed);
        }

        /// <summary>
        /// Iris and focus pairs follow the zoom pattern: the start call sends false and the stop
        /// call sends the same code with true.
        /// </summary>
        public static void IncIRIS(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_IRIS_IN, false, nGlbSpeed);
        }
        public static void IncIRISStop(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_IRIS_IN, true, nGlbSpeed);
        }

        public static void DecIRIS(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_IRIS_OUT, false, nGlbSpeed);
        }
        public static void DecIRISStop(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_IRIS_OUT, true, nGlbSpeed);
        }

        public static void IncFocus(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_FOCUS_IN, false, nGlbSpeed);
        }
        public static void IncFocusStop(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_FOCUS_IN, true, nGlbSpeed);
        }

        public static void DecFocus(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_FOCUS_OUT, false, nGlbSpeed);
        }
        public static void DecFocusStop(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_FOCUS_OUT, true, nGlbSpeed);
        }

        /// <summary>
        /// 左转，目前没发现有什么用，转动后只能用停止命令
        /// </summary>
        /// <param name="nCameraID"></param>
        public static void TurnLeft(int nCameraID)
        {
            // Panning continues until StopTurnLeft sends CAMERA_PAN_LEFT with true.
            nvs_controlCameraSpeed(nCameraID, CAMERA_PAN_LEFT, false, nGlbSpeed);
        }
        public static void StopTurnLeft(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_PAN_LEFT, true, nGlbSpeed);
        }

        /// <summary>
        /// 右转一次，目前没发现有什么用，转动后只能用停止命令
        /// </summary>
        /// <param name="nCameraID"></param>
        public static void TurnRight(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_PAN_RIGHT, false, nGlbSpeed);
        }
        public static void StopTurnRight(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_PAN_RIGHT, true, nGlbSpeed);
        }

        public static void TurnUp(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_PAN_UP, false, nGlbSpeed);
        }
        public static void StopTurnUp(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_PAN_UP, true, nGlbSpeed);
        }

        public static void TurnDown(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_PAN_DOWN, false, nGlbSpeed);
        }
        public static void StopTurnDown(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_PAN_DOWN, true, nGlbSpeed);
        }

        /// <summary>
        /// 左上转一次，目前没发现有什么用，转动后只能用停止命令,下同
        /// </summary>
        /// <param name="nCameraID"></param>
        public static void TurnLeftUp(int nCameraID)
        {
            // Sends CAMERA_UP_LEFT (0x14); the paired stop must reuse that exact code.
            nvs_controlCameraSpeed(nCameraID, CAMERA_UP_LEFT, false, nGlbSpeed);
        }
        public static void StopTurnLeftUp(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_UP_LEFT, true, nGlbSpeed);
        }

        public static void TurnRightUp(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_UP_RIGHT, false, nGlbSpeed);
        }
        public static void StopTurnRightUp(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_UP_RIGHT, true, nGlbSpeed);
        }

        public static void TurnLeftDown(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_DOWN_LEFT, false, nGlbSpeed);
        }
        public static void StopTurnLeftDown(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_DOWN_LEFT, true, nGlbSpeed);
        }

        public static void TurnRightDown(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_DOWN_RIGHT, false, nGlbSpeed);
        }
        public static void StopTurnRightDown(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_DOWN_RIGHT, true, nGlbSpeed);
        }

        /// <summary>
        /// 开始自动旋转
        /// </summary>
        /// <param name="nCameraID"></param>
        public static void StartAutoTurn(int nCameraID)
        {
            // Auto rotation keeps running until StopAutoTurn repeats CAMERA_AUTO_TURN with true.
            nvs_controlCameraSpeed(nCameraID, CAMERA_AUTO_TURN, false, nGlbSpeed);
        }
        public static void StopAutoTurn(int nCameraID)
        {
            nvs_controlCameraSpeed(nCameraID, CAMERA_AUTO_TURN, true, nGlbSpeed);
        }

        /// <summary>
        /// 切换至预置点
        /// </summary>
        /// <param name="nChannelID"></param>
        /// <param name="nPresetIndex"></param>
        /// <returns></returns>
        public static bool Go2Preset(int nChannelID, int nPresetIndex)
        {
            // Returns nvs_TransPTZ's result directly, whereas the movement methods drop theirs.
            // Channel and preset index are passed through without range checks.
            return nvs_TransPTZ(nChannelID, PTZ_PRESET_GOTO, nPresetIndex);
        }

        /// <summary>
        /// 设置预置点
        /// </summary>
        /// <param name="nChannelID"></param>
        /// <param name="nPresetIndex"></param>
        /// <returns></returns>
        public static bool SetPreset(int nChannelID, int nPresetIndex)
        {
            // Stores the current position under nPresetIndex using PTZ_PRESET_SET (1).
            return nvs_TransPTZ(nChannelID, PTZ_PRESET_SET, nPresetIndex);
        }

        /// <summary>
        /// 删除预置点
        /// </summary>
        /// <param name="nChannelID"></param>
        /// <param name="nPresetIndex"></param>
        /// <returns></returns>
        public static bool DeletePreset(int nChannelID, int nPresetIndex)
        {
            // Removes the preset with PTZ_PRESET_DELETE (2) and returns the native result.
            return nvs_TransPTZ(nChannelID, PTZ_PRESET_DELETE, nPresetIndex);
        }

        /// <summary>
        /// 开始雨刷
        /// </summary>
        /// <param name="nSelChannelID"></param>
        public static void StartRainWash(int nSelChannelID)
        {
            // The wiper, light and heater pairs reuse the movement pattern and still send
            // nGlbSpeed in the speed slot.
            nvs_controlCameraSpeed(nSelChannelID, CAMERA_BRUSH_CTRL, false, nGlbSpeed);
        }
        public static void StopRainWash(int nSelChannelID)
        {
            nvs_controlCameraSpeed(nSelChannelID, CAMERA_BRUSH_CTRL, true, nGlbSpeed);
        }

        /// <summary>
        /// 开始照灯
        /// </summary>
        /// <param name="nSelChannelID"></param>
        public static void StartLight(int nSelChannelID)
        {
            nvs_controlCameraSpeed(nSelChannelID, CAMERA_LIGHT_CTRL, false, nGlbSpeed);
        }
        public static void StopLight(int nSelChannelID)
        {
            nvs_controlCameraSpeed(nSelChannelID, CAMERA_LIGHT_CTRL, true, nGlbSpeed);
        }

        /// <summary>
        /// 开始红外线
        /// </summary>
        /// <param name="nSelChannelID"></param>
        public static void StartWed(int nSelChannelID)
        {
            
            // Sends the CAMERA_HEATER_CTRL code; StopWed sends the same code with true.
            nvs_controlCameraSpeed(nSelChannelID, CAMERA_HEATER_CTRL, false, nGlbSpeed);
        }
        public static void StopWed(int nSelChannelID)
        {
            nvs_controlCameraSpeed(nSelChannelID, CAMERA_HEATER_CTRL, true, nGlbSpeed);
        }

        public static bool SerialSend(int nChannelID, byte[] bytes)
        {
            // A null array throws NullReferenceException on bytes.Length before the native call.
            // Otherwise the whole array is sent, so its Length sets the byte count.
            return nvs_serialSend(nChannelID, bytes, bytes.Length, null, 0);
        }

        public static void ZoomBy3D(int nCameraID, Point pt1, Point pt2, int pleft, int ptop, int pright, int pdow)
        {
            byte[] b = new byte[4];
            // Each edge is integer-divided by 10 and must then fit a byte: Convert.ToByte throws
            // OverflowException outside 0..255, so edges from -9 to 2559 are accepted. For 0, 0,
            // 1920, 1080 the bytes are 0, 0, 192, 108.
            b[0] = Convert.ToByte(pleft / 10);
            b[1] = Convert.ToByte(ptop / 10);
            b[2] = Convert.ToByte(pright / 10);
            b[3] = Convert.ToByte(pdow / 10);

            // On a little-endian host those bytes give 108<<24 | 192<<16 = 1824522240. n is taken
            // before b is reused, so the refill below does not change it.
            int n = BitConverter.ToInt32(b, 0);

            // The two points are packed the same way, pt1 in the low two bytes and pt2 in the high
            // two; for (640,360) and (1280,720) the bytes are 64, 36, 128, 72. The same
            // OverflowException rule applies.
            b[0] = Convert.ToByte(pt1.X / 10);
            b[1] = Convert.ToByte(pt1.Y / 10);
            b[2] = Convert.ToByte(pt2.X / 10);
            b[3] = Convert.ToByte(pt2.Y / 10);
            int m = BitConverter.ToInt32(b, 0);

            // The edge value is sent before the point value, under two different codes from
            // SDKEngineConst; both travel in the speed slot with bControl false.
            nvs_controlCameraSpeed(nCameraID, SDKEngineConst.CAMERA_PAN_3DZoomFirst, false, n);
            nvs_controlCameraSpeed(nCameraID, SDKEngineConst.CAMERA_PAN_3DZoomSecond, false, m);

            Debug.Print(string.Format("{0},{1},{2},{3}",pt1.X,pt1.Y,pt2.X,pt2.Y));
        }
        #endregion
    }


}
