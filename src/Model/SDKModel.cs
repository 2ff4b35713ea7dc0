/*
 * Declares interop shapes for a SIP platform: integer codes for callback message types, a
 * download-progress delegate carrying a file handle, position and user pointer, and a sequential
 * ANSI record-file layout. That layout copies its string buffers inline, not as pointers. It must
 * match the native layout byte for byte, so buffer sizes and field order can only change together
 * with it.
 */
using System;
using System.Runtime.InteropServices;

namespace DorriRo.Model.SDK
{
    /// <summary>
    /// SIP平台回调的消息类型
    /// </summary>
    public class NVS_SIP_Message_Type
    {
        /// <summary>
        /// Codes run from 0 to 42 with no gaps. Callers compare plain ints, so any new code needs a
        /// value not already taken.
        /// </summary>
        public const int SIP_MESSAGE_ERROR = 0;
        public const int SIP_MESSAGE_SHOW = 1;
        public const int SIP_PARAM_REGISTERINFO = 2;
        public const int SIP_PARAM_GATWAYSETINFO = 3;
        public const int SIP_PARAM_GATWAYQUERYINFO = 4;
        public const int SIP_PARAM_CATEGORYSETINFO = 5;
        public const int SIP_PARAM_SNPSINFO = 6;
        public const int SIP_PARAM_FTPSETINFO = 7;
        public const int SIP_PARAM_FTPQUERYINFO = 8;
        public const int SIP_PARAM_NETWORKSETINFO = 9;
        public const int SIP_PARAM_NETWORKQUERYINFO = 10;
        public const int SIP_PARAM_ALARMSETINFO = 11;
        public const int SIP_PARAM_ALARMQUERYINFO = 12;
        public const int SIP_PARAM_DISPLAYSETINFO = 13;
        public const int SIP_PARAM_DISPLAYQUERYINFO = 14;
        public const int SIP_PARAM_STORESTRATEGYSETINFO = 15;
        public const int SIP_PARAM_STORESTRATEGYQUERYINFO = 16;
        public const int SIP_PARAM_AUDIOCODESETINFO = 17;
        public const int SIP_PARAM_AUDIOCODEQUERYINFO = 18;
        public const int SIP_PARAM_VIDEOCODESETINFO = 19;
        public const int SIP_PARAM_VIDEOCODEQUERYINFO = 20;
        public const int SIP_PARAM_TIMESETINFO = 21;
        public const int SIP_PARAM_TIMEQUERYINFO = 22;
        public const int SIP_PARAM_TEXTSETINFO = 23;
        public const int SIP_PARAM_TEXTQUERYINFO = 24;
        public const int SIP_PARAM_LOCKINFO = 25;
        public const int SIP_PARAM_PTZQUERYINFO = 26;
        public const int SIP_PARAM_DEVICERESTATUS = 27;
        public const int SIP_PARAM_DISCONNECTSTATUS = 28;
        public const int SIP_PARAM_DISKSTATUS = 29;
        public const int SIP_PARAM_CATALOG = 30;
        public const int SIP_PARAM_CATALGUEND = 31;
        public const int SIP_PARAM_SERVERSTATUS = 32;
        public const int SIP_PARAM_MONITORSTATUS = 33;
        public const int SIP_PARAM_DECODERSTATUS = 34;
        public const int SIP_PARAM_RECORDINFO = 35;
        public const int SIP_PARAM_PRESETQUERY = 36;
        public const int SIP_PARAM_CRUISEQUERY = 37;
        public const int SIP_PARAM_ISLOCKQUERY = 38;
        public const int SIP_PARAM_ISCRUISEQUERY = 39;
        /// <summary>
        /// Values 40 to 42 use the SIP_MESSAGE_ prefix again but continue the same sequence.
        /// </summary>
        public const int SIP_MESSAGE_BYE = 40;
        public const int SIP_MESSAGE_INVITE = 41;
        public const int SIP_MESSAGE_PLAN = 42;
    }

    /// <summary>
    /// 录像下载进度回调
    /// </summary>
    public delegate void LPDOWNLOADRECORDFILECALLBACK(int nFileHandle, int nPos, IntPtr pUser);

    /// <summary>
    /// 录像文件信息，字段大小同X_RECORDINFO
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct RECORDFILE
    {
        /// <summary>
        /// ByValTStr reserves SizeConst characters including the terminating null, so names of up
        /// to 255 characters fit and longer ones are cut when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szFileName;
        /// <summary>
        /// Start and end times each get 20 characters: 19 usable plus the null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string szStartTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string szEndTime;
        /// <summary>
        /// Placed after the three inline buffers, so its offset depends on their sizes: 256 + 20 +
        /// 20 = 296 bytes under the ANSI charset.
        /// </summary>
        public int nSize;
    }

    /// <summary>
    /// checkDVR返回的信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CLInfo
    {
    }
}
