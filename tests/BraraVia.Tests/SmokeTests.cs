using Xunit;
namespace BraraVia.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Cameras() { Assert.Equal(3, new System.Collections.Generic.List<WDMCamera>(WDMCamera.EnumerateWDMCams()).Count); }
    }
}
