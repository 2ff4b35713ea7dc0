/*
 * Plain settable holder for the proxy service's default address and port, plus a SIP server ID and
 * password.
 */
namespace DorriRo.Model.Dal
{
    /// <summary>
    /// 代理服务（SIP平台）的连接信息
    /// </summary>
    public class ServerInfo
    {
        public string sDefaultIP { get; set; }
        public int nDefaultPort { get; set; }
        public string sipServerID { get; set; }
        public string sipServerPwd { get; set; }
    }
}
