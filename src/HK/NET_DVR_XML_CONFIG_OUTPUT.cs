/*
 * Output block for XML configuration: a caller-supplied buffer and its size, the returned XML
 * length, and a status buffer.
 */
using System;

namespace DorriRo.Video.SDK.HK
{
    public struct NET_DVR_XML_CONFIG_OUTPUT
    {
        public UInt32 dwSize;
        public IntPtr lpOutBuffer;
        public UInt32 dwOutBufferSize;
        public UInt32 dwReturnedXMLSize;
        public IntPtr lpStatusBuffer;
        public UInt32 dwStatusSize;
    }
}
