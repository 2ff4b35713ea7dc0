/*
 * Condition block holding a structure size and a channel number.
 */
using System;

namespace DorriRo.Video.SDK.HK
{
    public struct NET_DVR_COMPASS_COND
    {
        public UInt32 dwSize;
        public UInt32 dwChannel;
    }
}
