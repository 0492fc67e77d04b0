/*
 * Checks that ActivityUtils.Split reads a delimited list of integers with or without an explicit
 * separator and throws on an empty part. It also checks that GetTimePhase puts first arguments 0,
 * 2 and 5 before, inside and after the window set by 3 and 2.
 */
namespace HotFix_Project.Tests
{
    public class ActivityUtilsTests
    {
        [Fact]
        public void SplitReadsRewardPairsAndRejectsEmptyParts()
        {
            Assert.Equal(new[] { 1001, 5 }, ActivityUtils.Split("1001#5", '#'));
            Assert.Equal(new[] { 7 }, ActivityUtils.Split("7"));
            // The two adjacent separators leave an empty part between them, which must raise
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => ActivityUtils.Split("1||2"));
        }

        [Fact]
        public void TimePhaseFollowsTheDayWindow()
        {
            Assert.Equal(TimePhase.Unopen, ActivityUtils.GetTimePhase(0, 3, 2));
            Assert.Equal(TimePhase.Performable, ActivityUtils.GetTimePhase(2, 3, 2));
            Assert.Equal(TimePhase.Expired, ActivityUtils.GetTimePhase(5, 3, 2));
        }
    }
}
