using Xunit;
namespace PelviraUnits.Tests
{
    public class UnitUtilsTests
    {
        [Fact]
        public void Placeholder() { Assert.True(true); }
    }
}
