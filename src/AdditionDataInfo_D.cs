/*
 * Sequential layout keeps the six 16-bit fields and the 32-bit north value in declaration order,
 * so the struct can be copied to or from native memory.
 */
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK
{
    /// <summary>
    /// 近景拾取服务返回结果结构体
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AdditionDataInfo_D
    {
        public ushort id;
        public ushort x;
        public ushort y;
        public ushort viewAngleH;
        public ushort viewAngleV;
        public ushort r;
        public int north;
    }
}
