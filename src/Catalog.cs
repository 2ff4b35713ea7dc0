/*
 * Describes one directory entry as a fixed-size record that the interop marshaler copies between
 * managed and native memory. Field order, field types and every buffer size must match the native
 * layout. Text fields are inline character buffers rather than pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK
{
    public struct X_CATALOG
    {
        /// <summary>
        /// ByValTStr reserves 21 characters inline and keeps one for the terminator, so at most 20
        /// characters survive marshaling and longer IDs are cut off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public String sDeviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public String sName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public String sManufacturer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public String sModel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public String sOwner;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public String sCivilCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public String sBlock;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public String sAddress;
        /// <summary>
        /// With the default sequential layout and single-byte characters, 21 + 7 × 80 = 581 bytes
        /// of text come before this int, so it is padded up to offset 584.
        /// </summary>
        public int nParental;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public String sParentID;
        public int nSafetyWay;
        public int nRegisterWay;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public String sCertNum;
        public int nCertifiable;
        public int nErrCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
        public String sEndTime;
        public int nSecrecy;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public String sIPAdderss;
        public int nPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public String sPassword;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public String sStatus; ///用于虚拟组织的状态（ON ,OFF）
        public Double dLongitude;//<Longitude>经度（度） 
        public Double dLatitude;//<Latitude>纬度（度） 
    }
}
