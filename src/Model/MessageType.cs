namespace DorriRo.Service.Model
{
    /// <summary>
    /// 控制服务回调的消息类型
    /// </summary>
    public enum MessageType
    {
        MT_CAMER_ANGLE = 1, // 转角坐标
    }
}
