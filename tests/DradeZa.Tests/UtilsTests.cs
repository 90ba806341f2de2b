using Xunit;

namespace DradeZa.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void ParsesNumbersAndBeeps()
        {
            Assert.Equal(42, Utils.StrToInt("42"));
            Assert.Equal(5, Utils.StrToInt("x", 5));
            Assert.Equal(2.5m, Utils.StrToDecimal(2.5m.ToString()));
            Assert.Equal(12L, Utils.Parse<long>("12"));
            Assert.True(Utils.TryParse<int>("3"));
            Assert.False(Utils.TryParse<double>("abc"));
            Utils.Beep(BeepType.MB_ICONERROR);
        }
    }
}
