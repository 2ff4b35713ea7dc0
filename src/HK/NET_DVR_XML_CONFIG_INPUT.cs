/*
 * Passes pointer-and-length pairs to native code in declared order. IntPtr is pointer-sized, so
 * the struct marshals to 56 bytes in a 32-bit process and 72 in a 64-bit one.
 */
using System;
using System.Runtime.InteropServices;
namespace DorriRo.Video.SDK.HK
{
    public struct NET_DVR_XML_CONFIG_INPUT
    {
        public UInt32 dwSize;
        /// <summary>
        /// The unmanaged memory behind each pointer must stay allocated until the native call
        /// reading it returns.
        /// </summary>
        public IntPtr lpRequestUrl;
        public UInt32 dwRequestUrlLen;
        public IntPtr lpInBuffer;
        public UInt32 dwInBufferSize;
        public UInt32 dwRecvTimeOut;
        public byte byForceEncrpt;
        public byte byNumOfMultiPart;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.I1)]
        public byte[] byRes;
    }
}
