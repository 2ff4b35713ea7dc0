/*
 * Wraps a native camera-control library as static calls for pan, tilt, zoom, lens and accessory
 * control of a device addressed by a channel string and an identity number. Continuous actions go
 * through one speed-control entry point: a start method passes the stop flag false and its paired
 * stop method sends the same command with true, both at the shared speed in nGlbSpeed. Preset and
 * cruise requests go through the preset entry points. Lock, query and decoder-status requests copy
 * a struct into unmanaged memory, pass it with a DEVCMD code to the set-config function, and free
 * it in finally. Each method only writes the native result to debug output, except
 * IsMatrixPatrolQuery, which returns it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DorriRo.Log;
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK
{
    /// <summary>
    /// Stateless apart from the public static nGlbSpeed, so any caller can invoke a method at any
    /// time. A caller that starts a continuous action is expected to send the matching stop call,
    /// since the start call carries no duration.
    /// </summary>
    public class PTZControlEngine3
    {
        #region Constant

        // CameraCtrl第一个参数
        const int CAMERA_PAN_UP = 0x01;   // 上
        /// <summary>
        /// Command codes for the speed-control function run from 0x01 to 0x13. Each start/stop pair
        /// sends the same code and differs only in the boolean flag, so adding an action needs one
        /// code and two methods.
        /// </summary>
        const int CAMERA_PAN_DOWN = 0x02;   // 下
        const int CAMERA_PAN_LEFT = 0x03;   // 左
        const int CAMERA_PAN_RIGHT = 0x04;   // 右
        const int CAMERA_FOCUS_IN = 0x05;   // 聚焦前
        const int CAMERA_FOCUS_OUT = 0x06;  // 聚焦后
        const int CAMERA_IRIS_IN = 0x07;  // 光圈前
        const int CAMERA_IRIS_OUT = 0x08;  // 光圈后
        const int CAMERA_ZOOM_IN = 0x09;  // 变焦放大
        const int CAMERA_ZOOM_OUT = 0x0A;  // 变焦缩小
        const int CAMERA_LIGHT_CTRL = 0x0B; // 灯光
        const int CAMERA_BRUSH_CTRL = 0x0C; // 雨刷
        const int CAMERA_HEATER_CTRL = 0x0D; // 加热器
        const int CAMERA_AUX_CTRL = 0x0E; // 辅助开关
        const int CAMERA_AUTO_TURN = 0x0F; // 自动旋转
        const int CAMERA_UP_LEFT = 0x10; // 方向-左上角
        const int CAMERA_UP_RIGHT = 0x11; // 方向-右上角
        const int CAMERA_DOWN_LEFT = 0x12; // 方向-左下角
        const int CAMERA_DOWN_RIGHT = 0x13; // 方向-右下角

        // UI_SetPreset第一个参数
        const int PTZ_PRESET_SET = 0x01;
        /// <summary>
        /// Preset codes 0x01–0x03 and cruise codes 0x04–0x08 share one numbering, because both go
        /// to the preset entry points as nCmd.
        /// </summary>
        const int PTZ_PRESET_DELETE = 0x02;
        const int PTZ_PRESET_GOTO = 0x03;

        const int PTZ_CRUISE_SET = 0x04;
        const int PTZ_CRUISE_DELETE = 0x05;
        const int PTZ_CRUISE_SPEED_SET = 0x06;
        const int PTZ_CRUISE_TIME_SET = 0x07;
        const int PTZ_CRUISE_GOTO = 0x08;
        /// <summary>
        /// Sets the length of the monitor status array that GetDecodeChannel allocates, so it also
        /// caps how many monitor IDs that method can accept.
        /// </summary>
        public const int MAX_MONITOR_NUM = 16;
        #endregion

        /// <summary>
        /// All imports take the device string and identity first and report success as a bool. The
        /// channel or group argument comes last, or is the config channel for the config calls.
        /// </summary>
        [DllImport("XSUnitePlayLibd.dll")]
        static extern bool nvs_controlPTZSpeedWithChannel(string sCameraID, int identify, int nCmd, bool bEnable, int nSpeed, int nChannel);
        [DllImport("XSUnitePlayLibd.dll")]
        static extern bool nvs_presetPTZWithChannel(string sCameraID, int identify, int nCmd, int nIndex, int nChannel);
        [DllImport("XSUnitePlayLibd.dll")]
        static extern bool nvs_presetPTZWithName(string sCameraID, int identify, int nCmd, int nIndex, int nChannel, string pPosName);
        
        [DllImport("XSUnitePlayLibd.dll")]
        static extern bool nvs_setDVRConfig(string sCameraID, int identify, int dwCommand, int lChannel, IntPtr lpInBuffer, int dwInBufferSize);
        [DllImport("XSUnitePlayLibd.dll")]
        static extern bool nvs_getDVRConfig(string sCameraID, int identify, int dwCommand, int lChannel, IntPtr lpOutBuffer, int dwOutBufferSize, ref int lpBytesReturned);

        // Lock
        public static void Lock(string sChannelNo, int nIdentity, int nTime, int nPriority)
        {
            // The lock request sends the device ID, time and priority to the device as an
            // X_LOCKINFO struct under X_CMD_LOCKPTZ on config channel 0. The struct is copied into
            // unmanaged memory because the native call takes a raw pointer plus a byte length.
            X_LOCKINFO XLock = new X_LOCKINFO();
            XLock.szDeviceID = sChannelNo;
            XLock.nTime = nTime;
            XLock.nPriority = nPriority;
            IntPtr lpInBuffer = IntPtr.Zero;
            try
            {
                lpInBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(XLock));
                Marshal.StructureToPtr(XLock, lpInBuffer, true);
                bool nRet = nvs_setDVRConfig(sChannelNo, nIdentity, (int)DEVCMD.X_CMD_LOCKPTZ, 0, lpInBuffer, Marshal.SizeOf(XLock));
                Debug.WriteLine("Lock=" + nRet.ToString());
            }
            catch (Exception ex)
            {
                Debug.WriteLine("锁定云台错误:" + ex.Message);
                Logger.Add("锁定云台错误：" + ex.Message);
            }
            finally
            {
                // The buffer is freed only if the allocation succeeded. A failed AllocHGlobal
                // leaves lpInBuffer at zero, so nothing is freed twice.
                if (lpInBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpInBuffer);
                }
            }
        }

        // Unlock
        public static void Unlock(string sChannelNo, int nIdentity, int nTime, int nPriority)
        {
            // Builds the same X_LOCKINFO as Lock from the same three arguments. Only the command
            // code X_CMD_UNLOCKPTZ differs, so the device sees an unlock carrying the caller's
            // time and priority.
            X_LOCKINFO XLock = new X_LOCKINFO();
            XLock.szDeviceID = sChannelNo;
            XLock.nTime = nTime;
            XLock.nPriority = nPriority;
            IntPtr lpInBuffer = IntPtr.Zero;
            try
            {
                lpInBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(XLock));
                Marshal.StructureToPtr(XLock, lpInBuffer, true);
                bool nRet = nvs_setDVRConfig(sChannelNo, nIdentity, (int)DEVCMD.X_CMD_UNLOCKPTZ, 0, lpInBuffer, Marshal.SizeOf(XLock));
                Debug.WriteLine("Unlock=" + nRet.ToString());
            }
            catch (Exception ex)
            {
                Debug.WriteLine("解锁云台错误:" + ex.Message);
                Logger.Add("解锁云台错误：" + ex.Message);
            }
            finally
            {
                if (lpInBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpInBuffer);
                }
            }
        }

        // 自动关联云台
        public static void SetAutoPtz(string sChannelNo, int nIdentity, int nPresetIndex, int nIdleTime)
        {
            // Reuses the X_LOCKINFO layout for a different request. nValue carries the preset
            // index, nIdleTime the idle time, and szPtzCmd the literal "Preset"; the device ID is
            // the channel string. The lock fields nTime and nPriority keep their defaults.
            X_LOCKINFO autoPtzInfo = new X_LOCKINFO();
            autoPtzInfo.szDeviceID = sChannelNo;
            autoPtzInfo.nValue = nPresetIndex;
            autoPtzInfo.nIdleTime = nIdleTime;
            autoPtzInfo.szPtzCmd = "Preset";
            IntPtr lpInBuffer = IntPtr.Zero;
            try
            {
                // Size and buffer both come from Marshal.SizeOf of the struct, so the length
                // passed to the native call always matches the bytes that were allocated.
                lpInBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(autoPtzInfo));
                Marshal.StructureToPtr(autoPtzInfo, lpInBuffer, true);
                bool nRet = nvs_setDVRConfig(sChannelNo, nIdentity, (int)DEVCMD.X_CMD_AUTOPTZCMD, 0, lpInBuffer, Marshal.SizeOf(autoPtzInfo));
                Debug.WriteLine("SetAutoPtz=" + nRet.ToString());
            }
            catch (Exception ex)
            {
                Debug.WriteLine("设置云台守望:" + ex.Message);
                Logger.Add("设置云台守望：" + ex.Message);
            }
            finally
            {
                if (lpInBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpInBuffer);
                }
            }
        }

        // QueryPreset
        public static void QueryPreset(string sChannelNo, int nIdentity)
        {
            // The preset query sends no payload: a zero pointer and a size of 0. Any answer from
            // the device does not come back through this method, because it only logs the bool
            // result.
            IntPtr lpInBuffer = IntPtr.Zero;
            try
            {
                bool nRet = nvs_setDVRConfig(sChannelNo, nIdentity, (int)DEVCMD.X_CMD_PRESETQUERY, 0, lpInBuffer, 0);
                Debug.WriteLine("QueryPreset=" + nRet.ToString());
            }
            catch (Exception ex)
            {
                Debug.WriteLine("查询预置位出错:" + ex.Message);
                Logger.Add("查询预置位出错：" + ex.Message);
            }
            finally
            {
                if (lpInBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpInBuffer);
                }
            }
        }

        // IsLockQuery
        public static void IsLockQuery(string sChannelNo, int nIdentity)
        {
            // Same shape as QueryPreset, with no payload and only the success flag logged, under
            // the lock-status command.
            IntPtr lpInBuffer = IntPtr.Zero;
            try
            {
                bool nRet = nvs_setDVRConfig(sChannelNo, nIdentity, (int)DEVCMD.X_CMD_ISLOCKQUERY, 0, lpInBuffer, 0);
                Debug.WriteLine("IsLockQuery=" + nRet.ToString());
            }
            catch (Exception ex)
            {
                Debug.WriteLine("是否锁定查询:" + ex.Message);
                Logger.Add("是否锁定查询：" + ex.Message);
            }
            finally
            {
                if (lpInBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpInBuffer);
                }
            }
        }

        // IsCruiseQuery
        public static void IsCruiseQuery(string sChannelNo, int nIdentity)
        {
            // Same no-payload request as the other queries, under the cruise-status command. The
            // returned bool shows only whether the call succeeded, not whether a cruise is
            // running.
            IntPtr lpInBuffer = IntPtr.Zero;
            try
            {
                bool nRet = nvs_setDVRConfig(sChannelNo, nIdentity, (int)DEVCMD.X_CMD_ISCRUISEQUERY, 0, lpInBuffer, 0);
                Debug.WriteLine("IsCruiseQuery=" + nRet.ToString());
            }
            catch (Exception ex)
            {
                Debug.WriteLine("是否巡航查询:" + ex.Message);
                Logger.Add("是否巡航查询：" + ex.Message);
            }
            finally
            {
                if (lpInBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpInBuffer);
                }
            }
        }
        //查询矩阵预案轮巡状态
        public static bool IsMatrixPatrolQuery(string PLAN_ID, int nIdentity)
        {
            // The plan ID is copied as an ANSI string into unmanaged memory before the try. The
            // finally block releases that copy whether the native call returns or throws.
            IntPtr lpInBuffer = Marshal.StringToHGlobalAnsi(PLAN_ID);
            try
            {
                // The literal "123" is registered as the current camera code for this identity
                // before it is sent as the device string in the next call. The two calls use the
                // same value and run in this order.
                SDKEngine.setCurrentCameraCode((uint)nIdentity, "123");
                // The buffer length passed is the managed string's character count, and the
                // channel is 0.
                bool nRet = nvs_setDVRConfig("123", nIdentity, (int)DEVCMD.X_CMD_MATRIX_PATROL_QUERY, 0, lpInBuffer, PLAN_ID.Length);
                Debug.WriteLine("IsMatrixPatrolQuery=" + nRet.ToString());
                // The native bool is returned from inside try; finally still runs and frees the
                // buffer before the caller receives the value.
                return nRet;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("是否矩阵预案轮巡查询:" + ex.Message);
                Logger.Add("是否矩阵预案轮巡查询：" + ex.Message);
            }
            finally
            {
                if (lpInBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpInBuffer);
                }
            }
            // Reached only when an exception was caught and logged, so a failed call and a thrown
            // error both look like false to the caller.
            return false;
        }

        // 查询巡航组
        public static void QueryCruise(string sChannelNo, int nIdentity)
        {
            // Cruise-group query with no payload and only the success flag logged, like the other
            // query methods.
            IntPtr lpInBuffer = IntPtr.Zero;
            try
            {
                bool nRet = nvs_setDVRConfig(sChannelNo, nIdentity, (int)DEVCMD.X_CMD_CRUISEQUERY, 0, lpInBuffer, 0);
                Debug.WriteLine("QueryCruise=" + nRet.ToString());
            }
            catch (Exception ex)
            {
                Debug.WriteLine("查询巡航组:" + ex.Message);
                Logger.Add("查询巡航组：" + ex.Message);
            }
            finally
            {
                if (lpInBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpInBuffer);
                }
            }
        }

        // 变焦放大
        public static void IncZOOM(string sChannelNo, int nIdentity)
        {
            // Zoom-in start: stop flag false at the global speed on channel 0. The lens keeps
            // moving until IncZOOMStop sends the same code with the flag true.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_ZOOM_IN, false, nGlbSpeed, 0);
            Debug.WriteLine("IncZOOM=" + nRet.ToString());
        }

        /// <summary>
        /// Sends the identical command as IncZOOM with the flag set to true. A stop must use the
        /// same command code as its start.
        /// </summary>
        public static void IncZOOMStop(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_ZOOM_IN, true, nGlbSpeed, 0);
            Debug.WriteLine("IncZOOMStop=" + nRet.ToString());
        }

        // 变焦缩小
        public static void DecZOOM(string sChannelNo, int nIdentity)
        {
            // Zoom-out start, paired with DecZOOMStop. Every lens and motion method below follows
            // this start/stop pattern with its own code.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_ZOOM_OUT, false, nGlbSpeed, 0);
            Debug.WriteLine("DecZOOM=" + nRet.ToString());
        }

        public static void DecZOOMStop(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_ZOOM_OUT, true, nGlbSpeed, 0);
            Debug.WriteLine("DecZOOMStop=" + nRet.ToString());
        }

        // 调节光圈 大
        public static void IncIRIS(string sChannelNo, int nIdentity)
        {
            // The iris "in" code pairs with IncIRISStop. The speed argument is the same shared
            // nGlbSpeed used for movement.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_IRIS_IN, false, nGlbSpeed, 0);
            Debug.WriteLine("IncIRIS=" + nRet.ToString());
        }

        public static void IncIRISStop(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_IRIS_IN, true, nGlbSpeed, 0);
            Debug.WriteLine("IncIRISStop=" + nRet.ToString());
        }

        // 调节光圈 小
        public static void DecIRIS(string sChannelNo, int nIdentity)
        {
            // The iris "out" code pairs with DecIRISStop.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_IRIS_OUT, false, nGlbSpeed, 0);
            Debug.WriteLine("DecIRIS=" + nRet.ToString());
        }

        public static void DecIRISStop(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_IRIS_OUT, true, nGlbSpeed, 0);
            Debug.WriteLine("DecIRISStop=" + nRet.ToString());
        }

        // 聚焦 近
        public static void IncFocus(string sChannelNo, int nIdentity)
        {
            // The focus "in" code pairs with IncFocusStop.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_FOCUS_IN, false, nGlbSpeed, 0);
            Debug.WriteLine("IncFocus=" + nRet.ToString());
        }

        public static void IncFocusStop(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_FOCUS_IN, true, nGlbSpeed, 0);
            Debug.WriteLine("IncFocusStop=" + nRet.ToString());
        }

        // 聚焦 远
        public static void DecFocus(string sChannelNo, int nIdentity)
        {
            // The focus "out" code pairs with DecFocusStop.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_FOCUS_OUT, false, nGlbSpeed, 0);
            Debug.WriteLine("DecFocus=" + nRet.ToString());
        }

        public static void DecFocusStop(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_FOCUS_OUT, true, nGlbSpeed, 0);
            Debug.WriteLine("DecFocusStop=" + nRet.ToString());
        }

        // 左转      
        public static void TurnLeft(string sChannelNo, int nIdentity)
        {
            // Pan-left start. Speed comes from the shared static field, so a change to nGlbSpeed
            // by any caller alters the speed of every later movement call.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_PAN_LEFT, false, nGlbSpeed, 0);
            Debug.WriteLine("TurnLeft=" + nRet.ToString());
        }

        public static void StopTurnLeft(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_PAN_LEFT, true, nGlbSpeed, 0);
            Debug.WriteLine("StopTurnLeft=" + nRet.ToString());
        }

        // 右转
        public static void TurnRight(string sChannelNo, int nIdentity)
        {
            // Pan-right start, paired with StopTurnRight.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_PAN_RIGHT, false, nGlbSpeed, 0);
            Debug.WriteLine("TurnRight=" + nRet.ToString());
        }

        public static void StopTurnRight(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_PAN_RIGHT, true, nGlbSpeed, 0);
            Debug.WriteLine("StopTurnRight=" + nRet.ToString());
        }

        // 上转
        public static void TurnUp(string sChannelNo, int nIdentity)
        {
            // Tilt-up start, paired with StopTurnUp.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_PAN_UP, false, nGlbSpeed, 0);
            Debug.WriteLine("TurnUp=" + nRet.ToString());
        }

        public static void StopTurnUp(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_PAN_UP, true, nGlbSpeed, 0);
            Debug.WriteLine("StopTurnUp=" + nRet.ToString());
        }

        // 下转
        public static void TurnDown(string sChannelNo, int nIdentity)
        {
            // Tilt-down start, paired with StopTurnDown.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_PAN_DOWN, false, nGlbSpeed, 0);
            Debug.WriteLine("TurnDown=" + nRet.ToString());
        }

        public static void StopTurnDown(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_PAN_DOWN, true, nGlbSpeed, 0);
            Debug.WriteLine("StopTurnDown=" + nRet.ToString());
        }

        // 左上转
        public static void TurnLeftUp(string sChannelNo, int nIdentity)
        {
            // The diagonal directions have their own codes (0x10–0x13) rather than combining two
            // axis commands, so one call and one stop cover each diagonal.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_UP_LEFT, false, nGlbSpeed, 0);
            Debug.WriteLine("TurnLeftUp=" + nRet.ToString());
        }

        public static void StopTurnLeftUp(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_UP_LEFT, true, nGlbSpeed, 0);
            Debug.WriteLine("StopTurnLeftUp=" + nRet.ToString());
        }

        // 右上转
        public static void TurnRightUp(string sChannelNo, int nIdentity)
        {
            // Up-right diagonal, paired with StopTurnRightUp.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_UP_RIGHT, false, nGlbSpeed, 0);
            Debug.WriteLine("TurnRightUp=" + nRet.ToString());
        }

        public static void StopTurnRightUp(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_UP_RIGHT, true, nGlbSpeed, 0);
            Debug.WriteLine("StopTurnRightUp=" + nRet.ToString());
        }

        // 左下转
        public static void TurnLeftDown(string sChannelNo, int nIdentity)
        {
            // Down-left diagonal, paired with StopTurnLeftDown.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_DOWN_LEFT, false, nGlbSpeed, 0);
            Debug.WriteLine("TurnLeftDown=" + nRet.ToString());
        }

        public static void StopTurnLeftDown(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_DOWN_LEFT, true, nGlbSpeed, 0);
            Debug.WriteLine("StopTurnLeftDown=" + nRet.ToString());
        }

        // 右下转
        public static void TurnRightDown(string sChannelNo, int nIdentity)
        {
            // Down-right diagonal, paired with StopTurnRightDown.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_DOWN_RIGHT, false, nGlbSpeed, 0);
            Debug.WriteLine("TurnRightDown=" + nRet.ToString());
        }

        public static void StopTurnRightDown(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_DOWN_RIGHT, true, nGlbSpeed, 0);
            Debug.WriteLine("StopTurnRightDown=" + nRet.ToString());
        }

        // 自动旋转
        public static void StartAutoTurn(string sChannelNo, int nIdentity)
        {
            // Auto-rotation start. Like the other continuous actions it runs until StopAutoTurn
            // sends the same code with the flag true.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_AUTO_TURN, false, nGlbSpeed, 0);
            Debug.WriteLine("StartAutoTurn=" + nRet.ToString());
        }

        public static void StopAutoTurn(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_AUTO_TURN, true, nGlbSpeed, 0);
            Debug.WriteLine("StopAutoTurn=" + nRet.ToString());
        }

        // Preset
        public static void Go2Preset(string sChannelNo, int nIdentity, int nPresetIndex)
        {
            // Preset commands pass channel 0 as the last argument, whereas the cruise methods
            // below put the group number there.
            bool nRet = nvs_presetPTZWithChannel(sChannelNo, nIdentity, PTZ_PRESET_GOTO, nPresetIndex, 0);
            Debug.WriteLine("Go2Preset=" + nRet.ToString());
        }

        /// <summary>
        /// Creating a preset uses the named variant so pPosName travels with the index. Deleting
        /// and going to a preset use the unnamed function.
        /// </summary>
        public static void SetPreset(string sChannelNo, int nIdentity, int nPresetIndex, string pPosName)
        {
            bool nRet = nvs_presetPTZWithName(sChannelNo, nIdentity, PTZ_PRESET_SET, nPresetIndex, 0, pPosName);
            Debug.WriteLine("SetPreset=" + nRet.ToString());
        }

        /// <summary>
        /// Deletes by index only; the name given at creation is not needed.
        /// </summary>
        public static void DelPreset(string sChannelNo, int nIdentity, int nPresetIndex)
        {
            bool nRet = nvs_presetPTZWithChannel(sChannelNo, nIdentity, PTZ_PRESET_DELETE, nPresetIndex, 0);
            Debug.WriteLine("DelPreset=" + nRet.ToString());
        }

        // Cruise
        public static void SetCruisePtz(string sChannelNo, int nIdentity, int nGroup, int nPresetIndex, string sName)
        {
            // Adds a preset to a cruise group through the named preset function. The preset index
            // goes in the index slot and the group goes in the channel slot, so arguments are
            // reordered relative to this method's parameters.
            bool nRet = nvs_presetPTZWithName(sChannelNo, nIdentity, PTZ_CRUISE_SET, nPresetIndex, nGroup, sName);
            Debug.WriteLine("SetCruisePtz=" + nRet.ToString());
        }

        /// <summary>
        /// Removes one preset index from a group, with the group again passed in the channel
        /// position.
        /// </summary>
        public static void DeleteCruisePtz(string sChannelNo, int nIdentity, int nGroup, int nPresetIndex)
        {
            bool nRet = nvs_presetPTZWithChannel(sChannelNo, nIdentity, PTZ_CRUISE_DELETE, nPresetIndex, nGroup);
            Debug.WriteLine("DeleteCruisePtz=" + nRet.ToString());
        }

        /// <summary>
        /// Group speed setting.
        /// </summary>
        public static void SetSpeedCruisePtz(string sChannelNo, int nIdentity, int nGroup, int nSpeed)
        {
            // The index parameter carries the speed value here, not a preset number, because the
            // native preset function has no separate speed argument.
            bool nRet = nvs_presetPTZWithChannel(sChannelNo, nIdentity, PTZ_CRUISE_SPEED_SET, nSpeed, nGroup);
            Debug.WriteLine("SetSpeedCruisePtz=" + nRet.ToString());
        }

        /// <summary>
        /// Group idle-time setting.
        /// </summary>
        public static void SetTimeCruisePtz(string sChannelNo, int nIdentity, int nGroup, int nIdleTime)
        {
            // The index slot carries the idle time, with the group in the channel slot, mirroring
            // SetSpeedCruisePtz.
            bool nRet = nvs_presetPTZWithChannel(sChannelNo, nIdentity, PTZ_CRUISE_TIME_SET, nIdleTime, nGroup);
            Debug.WriteLine("SetTimeCruisePtz=" + nRet.ToString());
        }

        /// <summary>
        /// Starts a cruise group.
        /// </summary>
        public static void GotoCruisePtz(string sChannelNo, int nIdentity, int nGroup)
        {
            // Starts the group's cruise with index 0 and the group in the channel slot.
            bool nRet = nvs_presetPTZWithChannel(sChannelNo, nIdentity, PTZ_CRUISE_GOTO, 0, nGroup);
            Debug.WriteLine("GotoCruisePtz=" + nRet.ToString());
        }

        /// <summary>
        /// Stops a cruise through the speed-control function, not the preset function.
        /// </summary>
        public static void StopCruisePtz(string sChannelNo, int nIdentity)
        {
            // Sends command 0, which matches none of the named CAMERA_ constants, with the stop
            // flag true. There is no group argument, so the stop is not tied to a particular
            // group.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, 0, true, nGlbSpeed, 0);
            Debug.WriteLine("StopCruisePtz=" + nRet.ToString());
        }

        // 雨刷
        public static void StartRainWash(string sChannelNo, int nIdentity)
        {
            // The wiper uses the same start/stop flag pattern as movement, with the shared speed
            // value passed alongside even though only the code and flag differ between the two
            // calls.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_BRUSH_CTRL, false, nGlbSpeed, 0);
            Debug.WriteLine("StartRainWash=" + nRet.ToString());
        }
        public static void StopRainWash(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_BRUSH_CTRL, true, nGlbSpeed, 0);
            Debug.WriteLine("StopRainWash=" + nRet.ToString());
        }

        // Light
        public static void StartLight(string sChannelNo, int nIdentity)
        {
            // Light on uses the same pattern, paired with StopLight.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_LIGHT_CTRL, false, nGlbSpeed, 0);
            Debug.WriteLine("StartLight=" + nRet.ToString());
        }
        public static void StopLight(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_LIGHT_CTRL, true, nGlbSpeed, 0);
            Debug.WriteLine("StopLight=" + nRet.ToString());
        }

        // Wed
        public static void StartWed(string sChannelNo, int nIdentity)
        {
            // Sends the heater code despite the method name; StopWed sends the same code with the
            // flag true.
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_HEATER_CTRL, false, nGlbSpeed, 0);
            Debug.WriteLine("StartWed=" + nRet.ToString());
        }
        public static void StopWed(string sChannelNo, int nIdentity)
        {
            bool nRet = nvs_controlPTZSpeedWithChannel(sChannelNo, nIdentity, CAMERA_HEATER_CTRL, true, nGlbSpeed, 0);
            Debug.WriteLine("StopWed=" + nRet.ToString());
        }

        /// <summary>
        /// A single shared speed value for every speed-control call in this class. It is public and
        /// mutable, so callers can change it at any time, and the change applies to all devices and
        /// channels.
        /// </summary>
        public static int nGlbSpeed = 0xA5;

        /// <summary>
        /// Sends a decoder-status request built from the given monitor IDs to the device under
        /// X_CMD_DECODER_STATUS. Like the other config calls it logs the bool only and does not
        /// read back any monitor state.
        /// </summary>
        public static void GetDecodeChannel(int nIdentity, string sDeviceID,List< string> listMonitroID)
        {
            // The status array always has MAX_MONITOR_NUM (16) entries whatever the list length,
            // so the struct has a fixed size. Slots beyond the list's count keep default values.
            X_DECODERSTATUS ModeDecoder = new X_DECODERSTATUS();
            ModeDecoder.szMonitorStatus = new X_MONITORSTATUS[MAX_MONITOR_NUM];
            // The list must hold at most 16 IDs. A 17th index would throw outside the try block,
            // so that exception reaches the caller unlogged. An empty list sends all-default
            // entries.
            for (int i = 0; i < listMonitroID.Count; i++)
            {
                // szMonitorStatus is an array of structs, so indexing assigns into the array
                // element itself rather than into a copy.
                ModeDecoder.szMonitorStatus[i].szMonitroID = listMonitroID[i];
            }
            IntPtr lpInBuffer = IntPtr.Zero;
            try
            {
                // The allocation size covers the whole struct including the fixed 16-entry array.
                // The same SizeOf value is passed as the buffer size on the next call.
                lpInBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(ModeDecoder));
                Marshal.StructureToPtr(ModeDecoder, lpInBuffer, true);
                // The target is sDeviceID rather than a channel string, and the config channel is
                // 0, as in the lock calls.
                bool nRet = nvs_setDVRConfig(sDeviceID, nIdentity, (int)DEVCMD.X_CMD_DECODER_STATUS, 0, lpInBuffer, Marshal.SizeOf(ModeDecoder));
                Debug.WriteLine("GetDecodeChannel=" + nRet.ToString());
            }
            catch (Exception ex)
            {
                Debug.WriteLine("获取解码通道:" + ex.Message);
                Logger.Add("获取解码通道：" + ex.Message);
            }
            finally
            {
                if (lpInBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpInBuffer);
                }
            }

        }
    }
}
