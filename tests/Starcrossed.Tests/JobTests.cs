using Xunit;

namespace Starcrossed.Tests
{
    /// <summary>
    /// One test a job of ../shared/JOBS.md, through Game1 as Program joins it.
    /// </summary>
    [Collection("Phone")]
    public class JobTests
    {
        private Phone phone;

        public JobTests(Phone phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void StartSkipsTheSplashByTapsAndShowsTheMenuWithItsMusic()
        {
            Assert.Equal(GameState.Menu, Game1.CurrentState);
            Assert.True(phone.SplashFrames < 100, "the taps did not skip the splash");
            Assert.Equal("Music/menusong", AudioHandler.CurerntSongPlaying);
            Assert.Contains("<Level Number=\"0\">", Phone.Leaderboard());
        }
    }
}
