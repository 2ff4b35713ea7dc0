using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorriRo.Video.SDK.Tests
{
    public class StreamPlayEngineTests
    {
        [Fact]
        public void GetErrorMessage_KnownCodeGivesText_UnknownGivesEmpty()
        {
            var engine = new StreamPlayEngine();
            Assert.Equal("找不到通道的DVR信息", engine.GetErrorMessage(-41));
            Assert.Equal(string.Empty, engine.GetErrorMessage(-12345));
        }
    }
}
