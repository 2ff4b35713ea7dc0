/*
 * Mirrors native login, device, status, image-attribute and AR overlay records, plus the enum
 * codes they carry, for exchange through the interop marshaler. No struct declares StructLayout,
 * so each uses the default sequential layout with natural alignment. Text is held in fixed byte
 * arrays that callers must encode, pad and decode themselves. Enum numbers and field order are
 * part of the binary contract; changing either shifts every later code or offset.
 */
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK.GXX
{
    /// <summary>
    /// Offsets: the two int-sized enums take 0–7, Width and Height take 8–11, and MaxFrmRate is at
    /// 12. A padding byte at 13 aligns DefaultBps to 14, and Reserved fills 16–20, so the record
    /// rounds up to 24 bytes.
    /// </summary>
    public struct ARNET_IMAGEFIXEDATTRT
    {
        public EnumVideoResolution eVidRes;
        public EnumVideoResolutionName eVidResName;
        public ushort Width;
        public ushort Height;
        public byte MaxFrmRate;
        public ushort DefaultBps;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public byte[] Reserved;
    }

    /// <summary>
    /// Each byte array must be exactly its SizeConst long when marshaled, and shorter text has to
    /// be padded by the caller. The fields fall at: sDevIP 0, wDevPort 20, LoginName 22, LoginPsw
    /// 39, eMonTranMode 56 (already 4-byte aligned), wClientUdpPort 60 and bUdpMakeHole 62, for a
    /// 64-byte record.
    /// </summary>
    public struct ARNET_LOGIN_INFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] sDevIP;
        public ushort wDevPort;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
        public byte[] LoginName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
        public byte[] LoginPsw;
        public EnumMonTranMode eMonTranMode;
        public ushort wClientUdpPort;
        public byte bUdpMakeHole;
    }

    /// <summary>
    /// Filled by ARNET_Login.
    /// </summary>
    public struct ARNET_DEVICE_INFO
    {
        public EnumDeviceType eDeviceType;
    }

    /// <summary>
    /// The STATUS_CPU_MEM_INFO record of pfARSysStatusCallBack.
    /// </summary>
    public struct TSystemStatus
    {
        public uint dwCpuUsage;
        public uint dwMemUsage;
    }

    public struct AR_LOCATION
    {
        public int bAuto;
        public float fLongitude;
        public float fLatitude;
        public float fAltitude;
    }

    /// <summary>
    /// Three ints and one AR_POS take 20 bytes, followed by 2048 + 2048 + 256 + 256 bytes of
    /// content, giving 4628 bytes in all.
    /// </summary>
    public struct AR_Lable
    {
        public AR_Type eType;
        public int nID;
        public int nLevel;
        public AR_POS stPos;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
        public byte[] chContent;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
        public byte[] chSubContent;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] chLink;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] chCmdLine;
    }

    /// <summary>
    /// stPos is always marshaled as 20 entries (160 bytes), whatever nPosNum holds, so the array
    /// must be allocated at full length. This puts nPosNum at offset 172.
    /// </summary>
    public struct AR_LableEx
    {
        public AR_Type eType;
        public int nID;
        public int nLevel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public AR_POS[] stPos;
        public int nPosNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
        public byte[] chContent;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
        public byte[] chSubContent;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] chLink;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] chCmdLine;
    }

    public enum AR_OPERATION
    {
        AR_OP_ADD = 0,
        AR_OP_DELETE,
        AR_OP_UPDATE,
        AR_OP_POST,
    }

    public struct AR_POS
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// One int and five floats, 24 bytes with no padding.
    /// </summary>
    public struct AR_PTZ
    {
        private int bAuto;
        private float fPan;
        private float fTilt;
        private float fAngleH;
        private float fAngleV;
        private float fDistance;
    }

    public struct AR_Param
    {
        public AR_PTZ stPtz;
        public AR_LOCATION stLocation;
        public AR_TIME stTime;
        public enARDeviceType eDeviceType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] chVer;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] chDevModel;
    }

    /// <summary>
    /// bySec ends at offset 6, so a padding byte aligns wMilliSec to 8, and the record is 10 bytes.
    /// </summary>
    public struct AR_TIME
    {
        public ushort wYear;
        public byte byMonth;
        public byte byDay;
        public byte byHour;
        public byte byMin;
        public byte bySec;
        public ushort wMilliSec;
    }

    public enum AR_Type
    {
        AR_LABLE_POINT = 0,
        AR_LABLE_VECTOR,
        AR_LABLE_POLYGON,
        AR_LABLE_LINE,
        AR_LABLE_BINVECTOR,
        AR_LABLE_OVAL,
        AR_LABLE_DIMENSION,
    }

    /// <summary>
    /// The uint base keeps the same 4-byte size as int, so the value matches a native unsigned
    /// 32-bit field.
    /// </summary>
    public enum EnumAudEncType : uint
    {
        GS_AUDENC_DEFAULT = 0,
        GS_AUDENC_G711A,
        GS_AUDENC_G711Mu,
        GS_AUDENC_G723,
        GS_AUDENC_G722,
        GS_AUDENC_G726,
        GS_AUDENC_ADPCM,
        GS_AUDENC_ULAW,
        GS_AUDENC_ALAW,
        GS_AUDENC_GSM,
        GS_AUDENC_S16BE_STEREO,
        GS_AUDENC_S16BE_MONO,
        GS_AUDENC_MPEGAUDIO,
        GS_AUDENC_AAC,
    }

    public enum EnumDeviceType : uint
    {
        GS_DEV_IPC = 0,
        GS_DEV_DVS,
        GS_DEV_DVR,
        GS_DEV_MAX,
    }

    public enum EnumHighDefType : uint
    {
        GS_HDT_NONE = 0,
        GS_HDT_720P,
        GS_HDT_SXGA,
        GS_HDT_UXGA,
        GS_HDT_1080P,
    }

    public enum EnumMonTranMode : uint
    {
        GS_MTM_TCP = 0,
        GS_MTM_UDP,
        GS_MTM_MULTICAST,
        RTSP_UNVIEW,
        RTSP_GSUNVIEW,
        RTSP_DVS,
        RTSP_DALI,
    }

    public enum EnumSensorType : uint
    {
        GS_ST_CCD = 0,
        GS_ST_CMOS,
    }

    public enum EnumVidEncType : uint
    {
        GS_VIDENC_NONE = 0,
        GS_VIDENC_HIS264,
        GS_VIDENC_HIK264,
        GS_VIDENC_DIVXMP4,
        GS_VIDENC_XVIDMP4,
    }

    public enum EnumVidStd : uint
    {
        GS_STD_PAL = 0,
        GS_STD_NTSC,
    }

    /// <summary>
    /// Each member is a distinct bit, so values can be combined with OR and tested back: GS_VR_VGA
    /// | GS_VR_CIF is 6. No member is 0, so a default-initialized field is not a named resolution.
    /// </summary>
    public enum EnumVideoResolution
    {
        GS_VR_720P = 1,
        GS_VR_VGA = 2,
        GS_VR_CIF = 4,
        GS_VR_QVGA = 8,
        GS_VR_SXGA = 16,
        GS_VR_D1 = 32,
        GS_VR_QCIF = 64,
    }

    /// <summary>
    /// Numbering starts at 1, so the 0 found in a fresh ARNET_IMAGEFIXEDATTRT does not name any
    /// resolution.
    /// </summary>
    public enum EnumVideoResolutionName
    {
        GS_VRN_D1 = 1,
        GS_VRN_HD1,
        GS_VRN_CIF,
        GS_VRN_QCIF,
        GS_VRN_VGA,
        GS_VRN_HVGA,
        GS_VRN_QVGA,
        GS_VRN_720P,
        GS_VRN_SXGA,
        GS_VRN_UXGA,
        GS_VRN_1080P,
        GS_VRN_XGA,
        GS_VRN_HDVGA,
    }

    public enum enARDeviceType
    {
        DEV_AR_IPC = 0,
        DEV_AR_IPCDOME,
    }

    /// <summary>
    /// Each alarm is a separate bit from 0x1 to 0x10000, so several alarms fit in one mask:
    /// ALMTYPE_MOTION | ALMTYPE_NET_DOWN is 0x12. The top bit is past the 16-bit range, so the mask
    /// needs at least 32 bits.
    /// </summary>
    public enum enAlarmType
    {
        ALMTYPE_LOST = 0x1,
        ALMTYPE_MOTION = 0x2,
        ALMTYPE_PROBE = 0x4,
        ALMTYPE_MANUAL = 0x8,
        ALMTYPE_NET_DOWN = 0x10,
        ALMTYPE_IP_CLASH = 0x20,
        ALMTYPE_SD_NON = 0x40,
        ALMTYPE_SD_LACK_SPACE = 0x80,
        ALMTYPE_SD_ERR = 0x100,
        ALMTYPE_HIDEALARM = 0x200,
        ALMTYPE_PANCHK_FAIL = 0x400,
        ALMTYPE_TILTCHK_FAIL = 0x800,
        ALMTYPE_RECONN_SUCC = 0x1000,
        ALMTYPE_RECONN_FAIL = 0x2000,
        ALMTYPE_MODCOMM_ERR = 0x4000,
        ALMTYPE_TRAFFIC = 0x8000,
        ALMTYPE_PLATE = 0x10000,
    }

    /// <summary>
    /// In the 0–15, 20–31 and 40–49 ranges, each start code is even and its stop code is start + 1.
    /// Gaps such as 16–19 and 32–39 are unused. From 60 onward the codes are single actions, with
    /// the ZC_ group running from 120 to 158.
    /// </summary>
    public enum enPtzAction
    {
        PTZ_UP_START = 0,
        PTZ_UP_STOP = 1,
        PTZ_DOWN_START = 2,
        PTZ_DOWN_STOP = 3,
        PTZ_LEFT_START = 4,
        PTZ_LEFT_STOP = 5,
        PTZ_RIGHT_START = 6,
        PTZ_RIGHT_STOP = 7,
        PTZ_LEFT_UP_START = 8,
        PTZ_LEFT_UP_STOP = 9,
        PTZ_LEFT_DOWN_START = 10,
        PTZ_LEFT_DOWN_STOP = 11,
        PTZ_RIGHT_UP_START = 12,
        PTZ_RIGHT_UP_STOP = 13,
        PTZ_RIGHT_DOWN_START = 14,
        PTZ_RIGHT_DOWN_STOP = 15,
        PTZ_FOCUS_FAR_START = 20,
        PTZ_FOCUS_FAR_STOP = 21,
        PTZ_FOCUS_NEAR_START = 22,
        PTZ_FOCUS_NEAR_STOP = 23,
        PTZ_ZOOM_TELE_START = 24,
        PTZ_ZOOM_TELE_STOP = 25,
        PTZ_ZOOM_WIDE_START = 26,
        PTZ_ZOOM_WIDE_STOP = 27,
        PTZ_IRIS_CLOSE_START = 28,
        PTZ_IRIS_CLOSE_STOP = 29,
        PTZ_IRIS_OPEN_START = 30,
        PTZ_IRIS_OPEN_STOP = 31,
        PTZ_ROTATION_START = 40,
        PTZ_ROTATION_STOP = 41,
        PTZ_LIGHT_START = 42,
        PTZ_LIGHT_STOP = 43,
        PTZ_RAIN_START = 44,
        PTZ_RAIN_STOP = 45,
        PTZ_TRACK_START = 46,
        PTZ_TRACK_STOP = 47,
        PTZ_IO_START = 48,
        PTZ_IO_STOP = 49,
        PTZ_SET_POINT = 60,
        PTZ_SET_POINT_ROTATION = 61,
        PTZ_GOTO_POINT = 62,
        PTZ_CLEAR_POINT = 63,
        PTZ_SET_POINT_LEFT = 64,
        PTZ_GOTO_POINT_LEFT = 65,
        PTZ_SET_POINT_RIGHT = 66,
        PTZ_GOTO_POINT_RIGHT = 67,
        PTZ_MOUSE_CLICK_MOVE_ZOOM = 80,
        PTZ_AUTO_SCAN = 100,
        PTZ_AUTO_SCAN_PRESET = 101,
        ZC_ALL_DEFAULT = 120,
        ZC_WIDEDYNAMIC_OPEN = 121,
        ZC_WIDEDYNAMIC_CLOSE = 122,
        ZC_BACKLIGHT_OPEN = 123,
        ZC_BACKLIGHT_CLOSE = 124,
        ZC_WHITEBALANCE_AUTO = 125,
        ZC_WHITEBALANCE_MANUAL = 126,
        ZC_RGAIN_UP = 127,
        ZC_RGAIN_DOWN = 128,
        ZC_BGAIN_UP = 129,
        ZC_BGAIN_DOWN = 130,
        ZC_AEMODE_AUTO = 131,
        ZC_AEMODE_MANUAL = 132,
        ZC_IRIS_UP = 133,
        ZC_IRIS_DOWN = 134,
        ZC_GAIN_UP = 135,
        ZC_GAIN_DOWN = 136,
        ZC_BRIGHT_UP = 137,
        ZC_BRIGHT_DOWN = 138,
        ZC_SHUTTER_AUTO = 139,
        ZC_SHUTTER_MANUAL = 140,
        ZC_SHUTTER_UP = 141,
        ZC_SHUTTER_DOWN = 142,
        ZC_APERTURE_UP = 143,
        ZC_APERTURE_DOWN = 144,
        ZC_HR_ON = 145,
        ZC_HR_OFF = 146,
        ZC_LRREVERSE_ON = 147,
        ZC_LRREVERSE_OFF = 148,
        ZC_FREEZE_ON = 149,
        ZC_FREEZE_OFF = 150,
        ZC_PFLIP_ON = 151,
        ZC_PFLIP_OFF = 152,
        ZC_ICR_ON = 153,
        ZC_ICR_OFF = 154,
        ZC_AUTOICR_ON = 155,
        ZC_AUTOICR_OFF = 156,
        ZC_COLOR_UP = 157,
        ZC_COLOR_DOWN = 158,
    }
}
