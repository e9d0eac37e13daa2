using Xunit;

namespace Tests
{
    public class SmokeTests : World
    {
        [Fact]
        public void MainOpens()
        {
            StartMain();
            Assert.True(Shown("Play"));
        }
    }
}
