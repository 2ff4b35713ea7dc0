/*
 * Holds one marker's position as X and Y, together with its VOID identifier.
 */
namespace DorriRo.Model.Video
{
    /// <summary>
    /// 坐标标签
    /// </summary>
    public class ViewshedOverlay
    {
        public double X { get; set; }
        public double Y { get; set; }
        public string VOID { get; set; }
    }
}
