/*
 * Lays out a native block in field order: dwSize at offset 0, byEnable at 4, three reserved bytes
 * putting dwDuration at offset 8, then 124 reserved bytes, 136 in total.
 */
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK.HK
{
    public struct NET_DVR_SMARTTRACKCFG
    {
        public uint dwSize;
        public byte byEnable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.I1)]
        public byte[] byRes;
        public uint dwDuration;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 124, ArraySubType = UnmanagedType.I1)]
        public byte[] byRes1;
    }
}
