/*
 * Mirrors a native configuration block in declared field order: a 4-byte field, three status bytes
 * and 125 reserved bytes, 132 bytes in all.
 */
using System;
using System.Runtime.InteropServices;
namespace DorriRo.Video.SDK.HK
{
    public struct NET_DVR_PTZ_OSDCFG
    {
        public UInt32 dwSize;
        public byte byZoomStatus;
        public byte byPtStatus;
        public byte byPresetStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 125, ArraySubType = UnmanagedType.I1)]
        public byte[] byRes;
    }
}
