namespace DorriRo.Video.SDK.HK
{
    /// <summary>
    /// 海康SDK用到的常量和部分流程状态值
    /// </summary>
    public class HKConst
    {
        /// <summary>
        /// 序列号长度
        /// </summary>
        public const int SERIALNO_LEN = 48;

        /// <summary>
        /// XML配置输出的缓冲区最大值
        /// </summary>
        public const int MAX_LEN_XML = 1024 * 1024 * 10;

        /// <summary>
        /// 返回状态信息缓
        /// </summary>
        public const int STATUS_LEN_XML = 1024 * 16;

        /// <summary>
        /// 接口返回值信息缓冲
        /// </summary>
        public const int ISAPI_STATUS_LEN = 1024 * 16;

        /// <summary>
        /// ISAPI 设置智能跟踪
        /// </summary>
        public const uint NET_DVR_SET_SMARTTRACKCFG = 0xCDE; //设置智能跟踪参数,,对应的结构体NET_DVR_SMARTTRACKCFG  

        /// <summary>
        /// 智能跟踪信息
        /// </summary>
        public const uint NET_DVR_GET_SMARTTRACKCFG = 0xCDD; //获取智能跟踪参数,,对应的结构体NET_DVR_SMARTTRACKCFG    

        /// <summary>
        /// 获取OSD信息
        /// </summary>
        public const uint NET_DVR_GET_PTZOSDCFG = 0xCC8; //获取PT/PTZ+D命令时OSD参数,,对应的结构体NET_DVR_PTZOSDCFG 

        /// <summary>
        /// 设置OSD信息
        /// </summary>
        public const uint NET_DVR_SET_PTZOSDCFG = 0xCC9; //设置PT/PTZ+D命令时OSD参数,,对应的结构体NET_DVR_PTZOSDCFG

        /// <summary>
        /// 更新方向朝上
        /// </summary>
        public const uint NET_DVR_COMPASS_NORTH_CTRL = 0x000E7B; //	内置北方向指示结构体NET_DVR_COMPASS_COND

    }
}
