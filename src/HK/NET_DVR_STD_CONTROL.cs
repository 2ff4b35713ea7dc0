/*
 * Pairs a condition buffer and a status buffer, each with its size.
 */
using System;

namespace DorriRo.Video.SDK.HK
{
    public struct NET_DVR_STD_CONTROL
    {
        public IntPtr lpCondBuffer;
        public UInt32 dwCondSize;
        public IntPtr lpStatusBuffer;
        public UInt32 dwStatusSize;
    }
}
