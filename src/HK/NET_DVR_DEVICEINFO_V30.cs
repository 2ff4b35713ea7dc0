/*
 * Receives the device's serial number as a fixed-length inline byte array.
 */
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK.HK
{
    /// <summary>
    /// Filled by NET_DVR_Login_V30.
    /// </summary>
    public struct NET_DVR_DEVICEINFO_V30
    {
        /// <summary>
        /// Always marshalled inline as exactly HKConst.SERIALNO_LEN bytes, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HKConst.SERIALNO_LEN, ArraySubType = UnmanagedType.I1)]
        public byte[] sSerialNumber;
    }
}
