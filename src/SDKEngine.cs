/*
 * Declares the platform-invoke boundary to the native video SDK. It covers connection, live play,
 * stream capture, recording, record search, replay, download, PTZ, audio and device queries, plus
 * public constant tables for record types, X commands and presets. Most entry points take a 64-bit
 * long identify first, the same type that connectDVR, initialPlayer and GetIdentify return. They
 * come as start/stop pairs on that value, such as startPlayer/stopPlayer, startRecord/stopRecord
 * and captureStream/stopCaptureStream. Results come back as bool or int status, through buffers
 * the caller allocates, or through delegates that native code calls. Three replay-by-time
 * functions come from a second library and use a 32-bit uint handle.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using DorriRo.Model.SDK;
namespace DorriRo.Video.SDK
{
    public class SDKEngine
    {
        /// <summary>
        /// Record-type codes 0–10 exposed as public constants for callers; no member of this class
        /// reads them itself.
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
      
        #region X_CMD
        /// <summary>
        /// Command codes 0–6 for the X command group, exposed as public constants for callers.
        /// </summary>
        public const int X_CMD_CATALOG = 0;
        public const int X_CMD_DEVICEINFO = 1;
        public const int X_CMD_STATUS = 2;
        public const int X_CMD_SET_GUARD = 3;
        public const int X_CMD_RESET_GUARD = 4;
        public const int X_CMD_RESET_ALARM = 5;
        public const int X_CMD_TELEBOOT = 6;
        #endregion

        
        #region SDK
        /// <summary>
        /// These have the same values as the private preset codes that
        /// PTZControlEngineDirectConnect passes as nCmd to presetPTZWithChannel.
        /// </summary>
        public const int PTZ_PRESET_SET = 1;
        public const int PTZ_PRESET_DELETE = 2;
        public const int PTZ_PRESET_GOTO = 3;
        /// <summary>
        /// Every declaration that names this constant loads the same library with cdecl, so the
        /// caller pops the arguments. A mismatch with the native side's convention corrupts the
        /// stack on x86.
        /// </summary>
        const string cnsDllName = "NVSSDKEngine.dll";
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getLastError(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool controlReplayRecordFile(long identify,long lReplayHandle,int nCmd,int nInValue,ref int outValue);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getDownloadPos(long identify, long lFileHandle);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool stopDownloadRecordFile(long identify,long ldownFileHandle);
        /// <summary>
        /// The returned long has the same type as the lFileHandle and ldownFileHandle parameters of
        /// getDownloadPos and stopDownloadRecordFile. Managed code must keep the lpCallBack
        /// delegate referenced as long as native code may invoke it, because the function pointer
        /// alone does not keep it from being collected.
        /// </summary>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern long downloadRecordFile(long identify, String fileName, String startTime, String endTime, int nFileSize, String saveFile, LPDOWNLOADRECORDFILECALLBACK lpCallBack, IntPtr pUser);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool reSetDDrawDevice(long identify, IntPtr hWnd);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool capturePicture(IntPtr hWnd,int nWidth,int nHeight,String sFilePath);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool capturePictureEx(long identify, string sFilePath);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern long connectDVR(String sIP, int nPort, String sUser, String sPwd, int nChannel, String sType, ref int nRes);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void disconnectDVR(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool playBackCaptureFile(long identify, long lReplayHandle, string sFilePath);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool playBackSaveData(long identify, long lReplayHandle, String sFilePath);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool stopPlayBackSave(long identify,long lReplayHandle);
       
        /// <summary>
        /// hWnd goes out as a pointer to the array's first element with no length attached, so
        /// nMaxCount must not exceed the array's length.
        /// </summary>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        extern public static int setPlayWindow(long identify, IntPtr[] hWnd, int nMaxCount);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void setCurrentCameraCode(long identify, string sCameraCode);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getRecordFileForCSharp(
	                        uint identify,
	                        Int32 nType,
	                        string startTime,
	                        string endTime,
                            int nMaxFileCount,
	                        [MarshalAs(UnmanagedType.LPArray)]
                            byte[] pRecordFile);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr getRecordFile(long identify, int nType, string startTime, string endTime, ref int nFileCount);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getRecordFileEx(long identify, int nType,string startTime, string endTime, [In, Out, MarshalAs(UnmanagedType.LPArray)] RECORDFILE[] pRecordFile, int nMaxFileCount);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool controlPTZ(long identify,int nCmd,bool bEnable);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool presetPTZ(long identify,int nCmd,int nIndex);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern long replayRecordFile(long identify, IntPtr hWnd, string fileName, string startTime, string endTime, int nFileSize);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool stopReplayRecordFile(long identify, long lReplayHandle);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern long initialPlayer(string sType, int nPort, int nDecodeType, [MarshalAs(UnmanagedType.LPArray)] byte[] buff, int nSize);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool startPlayer(long identify, IntPtr hWnd);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool addData(long identify, [MarshalAs(UnmanagedType.LPArray)] byte[] buff, int nSize);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool stopPlayer(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool showSettingPane(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool startTalk(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool stopTalk(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool clientAudioStart(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool clientAudioStop(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool addDVR(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool delDVR(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool setVoiceComClientVolume(long identify, int wVolume);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool getDVRWorkState(long identify, [In, Out, MarshalAs(UnmanagedType.LPArray)] Char[] dvrWorkState, int arrayLen);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool serialSend(
            long identify,
	        byte[] pBuf,
	        int nLength,
            byte[] pBuf2,
            int nLen2);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        extern public static bool controlCameraSound(long identify, bool bOpenSound);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int checkDVR(string sIP, int nPort, string sUser, string sPwd, string sType, [In, Out, MarshalAs(UnmanagedType.LPArray)] CLInfo[] pInfo, int nMaxCount);

        /// <summary>
        /// These three come from a second library and are declared without CallingConvention, so
        /// they use the platform default (stdcall on Windows). They take a uint handle, the same
        /// type that replayRecordFilebyTime returns.
        /// </summary>
        [DllImport("PlayRecordByTimePlugIn.dll")]
        public static extern uint replayRecordFilebyTime(uint identify, IntPtr hWnd, String startTime, String endTime);
        [DllImport("PlayRecordByTimePlugIn.dll")]
        public static extern Boolean controlReplayRecordFilebyTime(uint identify, int nCmd, int nInValue, ref int outValue);
        [DllImport("PlayRecordByTimePlugIn.dll")]
        public static extern Boolean stopReplayRecordFilebyTime(uint identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool startPlayerByCamera(long identify, IntPtr hWnd, int nCameraID);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool stopPlayerByCamera(long identify, IntPtr hWnd, int nCameraID);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool controlPTZSpeedWithChannel(long identify, int nCmd, bool bEnable, int nSpeed, int nChannel);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool presetPTZWithChannel(long identify, int nCmd, int nIndex, int nChannel);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDeviceCatalog(long identify, string sDeviceID, [In, Out, MarshalAs(UnmanagedType.LPArray)] X_CATALOG[] pCatalog, int nCount);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDeviceInfo(long identify, string sDeviceID, System.Text.StringBuilder sOutXml, int nXmlSize);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDeviceStatus(long identify, string sDeviceID, System.Text.StringBuilder sOutXml, int nXmlSize);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DecviceBoot(long identify, string sDeviceID);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceRestart(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool startRecord(long identify, string saveFile);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool stopRecord(long identify);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetCropArea(long identify, bool bFlag, int x1, int y1, int x2, int y2);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetDecodeParam(long identify,int nCmd, bool bFlag, int x1, int y1, int x2, int y2);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern long GetIdentify(string sChannelNO, bool bFlag);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetStreamSaveTime(long identify, int nSaveTime);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PlayBackSaveStream(long identify, IntPtr hWnd);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool StopPlayBackSaveStream(long identify);


     
        /// <summary>
        /// This callback type for startPlayer2 has no UnmanagedFunctionPointer attribute, so native
        /// code must call it with the platform default convention (stdcall on Windows), not cdecl.
        /// </summary>
        public delegate void LPDRAWCBCALLLBACK(long identify, long lRealHandle, int hdc, IntPtr pUser);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool captureStream(long m_lHandle, RealData RealData,
          IntPtr User, int nGetVideoType);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool startPlayer2(long identify, IntPtr hWnd, LPDRAWCBCALLLBACK lpDrawCBFun, IntPtr pUser);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool stopCaptureStream(long identify);
        /// <summary>
        /// Pointer overload of addData for data already in unmanaged memory. The marshaller neither
        /// copies nor pins anything here, so the buffer must stay valid for the duration of the
        /// call.
        /// </summary>
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool addData(long identify, IntPtr buff, uint nSize);
        [DllImport(cnsDllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern long initialPlayer(string sType, int nPort, int nDecodeType, IntPtr buff, uint nSize,int nStreamType);
        /// <summary>
        /// Stream data callback: pBuffer points to nBufferSize bytes whose lifetime is set by
        /// native code. Copy them out with Marshal.Copy if they are needed after the callback
        /// returns.
        /// </summary>
        public delegate void RealData(long identify, int nDataType, IntPtr pBuffer, uint nBufferSize, IntPtr pUser);
        #endregion
     
    }
}
