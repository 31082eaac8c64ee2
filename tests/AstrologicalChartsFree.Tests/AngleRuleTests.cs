using AstrologicalChartsFree;
using Xunit;

namespace AstrologicalChartsFree.Tests
{
    public class AngleRuleTests
    {
        [Fact]
        public void SunBetweenTwoDaysTakesTheShortArcAcrossZeroAries()
        {
            var day1 = new EphemerideSunTime { Sun = 350f, TimeSid = 23f };
            var day2 = new EphemerideSunTime { Sun = 10f, TimeSid = 1f };

            var noon = new SunValueTime(day1, day2, 0.5f);

            Assert.Equal(0f, noon.Sun, 3);
        }
    }
}
