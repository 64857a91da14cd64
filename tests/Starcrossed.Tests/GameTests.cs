using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Starcrossed.Tests
{
    /// <summary>
    /// What a player and the phone do, one test each, and the branches they rest on, played through the one Game1
    /// that Program joins to the phone's stand-ins. They run as written; Back on the main menu ends the game, so it is last.
    /// </summary>
    [Collection("Phone")]
    public class GameTests
    {
        /// <summary>
        /// xunit builds this fixture once for the Phone collection and hands the same instance to
        /// RuleTests too.
        /// </summary>
        private Phone phone;

        public GameTests(Phone phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void StartSkipsTheSplashByTapsAndShowsTheMenuWithItsMusic()
        {
            Assert.Equal(GameState.Menu, Game1.CurrentState);
            // The Phone constructor counted frames from the first update until Menu; under 100 is
            // the test's bound for the two taps having cut the splash short.
            Assert.True(phone.SplashFrames < 100, "the taps did not skip the splash");
            Assert.Equal("Music/menusong", AudioHandler.CurerntSongPlaying);
            // RemoveLeaderboard ran before the game was built and Leaderboard opens the file with
            // FileMode.Open, so finding level 0 here means the game wrote the file itself on
            // start.
            Assert.NotNull(Phone.Leaderboard(0));
        }

        [Fact]
        public void OptionsTurnSoundAndVibrationOffAndOnAndResetProgress()
        {
            // Four levels open, so the reset at the end of this test has something to lock again.
            Phone.WriteLeaderboard(4);
            phone.OpenOptions();

            // The same point toggles sound: the first tap turns it off and stops the music, the
            // second turns it back on and restarts the menu song.
            phone.Tap(752, 368);
            phone.Frames(10);
            Assert.False(AudioHandler.IsAudioEnabled);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            phone.Tap(752, 368);
            phone.Frames(10);
            Assert.Equal("Music/menusong", AudioHandler.CurerntSongPlaying);

            // Turns vibration off; Said() then drops everything written so far, so the next assert
            // sees only what the two sound taps wrote.
            phone.Tap(752, 314);
            phone.Frames(10);
            phone.Said();
            //sound off and on again: two button clicks that the vibrator must not hear of
            phone.Tap(752, 368);
            phone.Tap(752, 368);
            phone.Frames(10);
            Assert.DoesNotContain("vibrate", phone.Said());
            // Turning vibration back on buzzes for 55 ms.
            phone.Tap(752, 314);
            phone.Frames(10);
            Assert.Contains("vibrate 55 ms", phone.Said());

            // Opens the reset prompt, which the tap at 125,275 answers; 40 frames pass before the
            // file is read back.
            phone.Tap(752, 205);
            phone.Frames(10);
            phone.Tap(125, 275);
            phone.Frames(40);
            // After the reset only level 0 is open, although four were open before.
            Assert.Equal("false", Phone.Leaderboard(0).Element("Locked").Value);
            Assert.Equal("true", Phone.Leaderboard(1).Element("Locked").Value);
        }

        [Fact]
        public void ResetProgressAnsweredNoKeepsIt()
        {
            // Same four open levels, but here the prompt is answered at 275,275, so level 3, the
            // last one opened, must stay unlocked.
            Phone.WriteLeaderboard(4);
            phone.OpenOptions();
            phone.Tap(752, 205);
            phone.Frames(10);
            phone.Tap(275, 275);
            phone.Frames(40);
            Assert.Equal("false", Phone.Leaderboard(3).Element("Locked").Value);
        }

        [Fact]
        public void CreditsTakeTheTapThatClosesThem()
        {
            phone.OpenOptions();
            phone.Tap(752, 259);
            phone.Frames(10);
            Assert.True(OptionsMenu.IsCreditsDisplayed);
            // A drag across the credits must leave them open; only the tap below closes them.
            phone.Drag(new Vector2(200, 400), new Vector2(200, 200), 5);
            Assert.True(OptionsMenu.IsCreditsDisplayed);
            // This tap lands where Play sits on the menu, the spot ToLevelSelect taps, yet the
            // state stays Menu: the tap that closes the credits goes no further.
            phone.Tap(200, 315);
            phone.Frames(30);
            Assert.False(OptionsMenu.IsCreditsDisplayed);
            Assert.Equal(GameState.Menu, Game1.CurrentState);
        }

        [Fact]
        public void LevelSelectStartsAnOpenLevelOnlyAndFlicksBetweenWorlds()
        {
            phone.ToLevelSelect(1);
            // 150,364 is the wheel's second level (the level-complete test starts level 1 there),
            // locked with one level open, so nothing starts.
            phone.Tap(150, 364);
            phone.Frames(30);
            Assert.Equal(GameState.LevelSelect, Game1.CurrentState);

            // A right-to-left flick turns to the next world, whose level at 175,240 is locked as
            // well.
            phone.Drag(new Vector2(600, 240), new Vector2(200, 240), 3);
            phone.Frames(30);
            phone.Tap(175, 240);
            phone.Frames(30);
            Assert.Equal(GameState.LevelSelect, Game1.CurrentState);

            // Flicking back returns to the first world, where 175,240 is level 0, the one open
            // level.
            phone.Drag(new Vector2(200, 240), new Vector2(600, 240), 3);
            phone.Frames(30);
            phone.Tap(175, 240);
            phone.Until(() => Game1.CurrentState == GameState.InGame);
            Assert.Equal(0, LevelSelect.LevelNumber);
        }

        [Fact]
        public void LevelStartZoomsFasterWhileTouchedThenHowToPlayClosesOnOk()
        {
            phone.ToLevelSelect(1);
            phone.Tap(175, 240);
            phone.Until(() => Game1.CurrentState == GameState.InGame);
            Assert.Equal("First Flight", Level.LevelName);

            // Holds a finger down through the opening zoom; the 60-frame cap is this test's
            // measure of the faster zoom.
            phone.Input.Touch(TouchLocationState.Pressed, new Vector2(100, 100));
            phone.Until(() => phone.Screen != InGameState.GameStart, 60);
            phone.Input.Touch(TouchLocationState.Released, new Vector2(100, 100));
            // Level 0 goes on to How To Play rather than straight into play.
            Assert.Equal(InGameState.HowToPlay, phone.Screen);
            //the zoom ends on the astronaut, not past him
            Astronaut astronaut = (Astronaut)typeof(Game1).GetField("astronaut", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(phone.Game);
            Assert.True(Vector2.Distance(astronaut.Position, Camera.Position) < 0.5f, "camera at " + Camera.Position);
            // After 20 frames the How To Play sprite must be fully opaque, alpha 255, before OK is
            // tapped.
            phone.Frames(20);
            Sprite howtoplay = (Sprite)typeof(HowToPlay).GetField("howtoplaysprite", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(255, howtoplay.Color.A);
            // 600,425 is OK; play must begin within 60 frames.
            phone.Tap(600, 425);
            phone.Until(() => phone.Screen == InGameState.GamePlay, 60);
        }

        [Fact]
        public void AShotDownThrowsTheAstronautUpThroughTheCoinsToHome()
        {
            phone.ToLevelSelect(1);
            phone.StartLevel(175, 240);
            // Clears the output so the vibrate check below sees only this shot.
            phone.Said();
            // Straight up at full power.
            phone.Fire(0, 1);
            phone.Until(() => phone.Screen != InGameState.GamePlay, 300);
            Assert.Equal(InGameState.GameEndSuccess, phone.Screen);
            // Landing home buzzes for 300 ms.
            Assert.Contains("vibrate 300 ms", phone.Said());
            phone.Frames(10);
            //six coins in a row, the multiplier rising with each, and 100 for landing home
            Assert.True(LevelComplete.HighScore >= 10 + 20 + 30 + 40 + 50 + 60 + 100, "score " + LevelComplete.HighScore);
        }

        [Fact]
        public void LevelCompleteSavesTheHighScoreAndStarsAndNextStartsTheNextLevel()
        {
            phone.ToLevelSelect(2);
            phone.StartLevel(150, 364);
            // 28 degrees clockwise from up at full power, on level 1.
            phone.Fire(28, 1);
            phone.Until(() => phone.Screen == InGameState.GameEndSuccess, 300);
            phone.Frames(10);

            int score = LevelComplete.HighScore;
            // Stars are one plus the ranks the score reaches: a score past two of three ranks
            // gives 3.
            int stars = 1 + Level.Ranks.FindAll(rank => score >= rank).Count;
            Assert.Equal(score.ToString(), Phone.Leaderboard(1).Element("HighScore").Value);
            Assert.Equal(stars.ToString(), Phone.Leaderboard(1).Element("Stars").Value);
            // Success on level 1 opens level 2.
            Assert.Equal("false", Phone.Leaderboard(2).Element("Locked").Value);

            // After 100 frames the complete screen takes taps; 528,416 is Next.
            phone.Frames(100);
            phone.Tap(528, 416);
            phone.Until(() => phone.Screen == InGameState.GameStart);
            // Level numbers count from 0, so 2 is the level after the one just won.
            Assert.Equal(2, LevelSelect.LevelNumber);
            Assert.Equal(GameState.InGame, Game1.CurrentState);
        }

        [Fact]
        public void ABlackHoleFailsTheLevelAndBackGoesToLevelSelect()
        {
            // All ten levels open and the wheel turned to its end, level 9.
            phone.StartLastLevel();
            Assert.Equal(9, LevelSelect.LevelNumber);
            phone.Fire(37, 1);
            phone.Until(() => phone.Screen != InGameState.GamePlay, 300);
            Assert.Equal(InGameState.GameEndFailure, phone.Screen);
            // A failed level leaves its high score at 0.
            Assert.Equal("0", Phone.Leaderboard(9).Element("HighScore").Value);

            // Back on the failure screen returns to level select within 30 frames.
            phone.Back();
            phone.Until(() => Game1.CurrentState == GameState.LevelSelect, 30);
        }

        [Fact]
        public void AFreezeFailsTheLevelAndRestartReplaysIt()
        {
            phone.ToLevelSelect(1);
            phone.StartLevel(175, 240);
            // Straight up at 0.3 power, too weak to reach home; the level may take up to 400
            // frames to fail.
            phone.Fire(0, 0.3f);
            phone.Until(() => phone.Screen != InGameState.GamePlay, 400);
            Assert.Equal(InGameState.GameEndFailure, phone.Screen);

            phone.Frames(20);
            // On the failure screen 528,416 is Restart, the spot Next takes on success; level 0
            // starts over.
            phone.Tap(528, 416);
            phone.Until(() => phone.Screen == InGameState.GameStart, 30);
            Assert.Equal(0, LevelSelect.LevelNumber);
        }

        [Fact]
        public void PauseOnLostFocusOrBackResumesWhereItWasAndGoesBackToLevelSelect()
        {
            phone.ToLevelSelect(1);
            phone.StartLevel(175, 240);

            // LoseFocus sets the platform's IsActive off then on, which raises Game.Deactivated
            // and, through the stub, the phone's Deactivated; the game must pause and stop any
            // vibration.
            phone.LoseFocus();
            Assert.Equal(GameState.Paused, Game1.CurrentState);
            Assert.Contains("vibrate stop", phone.Said());
            phone.Frames(20);
            //the sprocket came in with the pause: its fan opens and vibration turns off and on again
            phone.Tap(752, 432);
            phone.Frames(30);
            phone.Tap(752, 314);
            phone.Frames(10);
            Assert.False(Vibration.Vibrate);
            phone.Tap(752, 314);
            phone.Frames(10);
            Assert.True(Vibration.Vibrate);
            phone.Tap(752, 432);
            phone.Frames(30);
            // 528,240 resumes play at the screen it was on.
            phone.Tap(528, 240);
            phone.Until(() => Game1.CurrentState == GameState.InGame, 30);
            Assert.Equal(InGameState.GamePlay, phone.Screen);

            // Back during play pauses as well.
            phone.Back();
            Assert.Equal(GameState.Paused, Game1.CurrentState);
            phone.Frames(20);
            // 272,240 leaves the pause for level select.
            phone.Tap(272, 240);
            phone.Until(() => Game1.CurrentState == GameState.LevelSelect, 30);
        }

        [Fact]
        public void TheTrialEndsAfterItsLastLevelAndATapReturnsToLevelSelect()
        {
            Assert.True(Game1.TRIAL);
            //each time the trial ends, its screen takes no tap in its first second
            for (int visit = 0; visit < 2; visit++)
            {
                // In trial mode the wheel's end is level TRIALLEVELCOUNT, even with all ten levels
                // written as open.
                phone.StartLastLevel();
                Assert.Equal(LevelComplete.TRIALLEVELCOUNT, LevelSelect.LevelNumber);
                phone.Fire(0, 1);
                phone.Until(() => phone.Screen == InGameState.GameEndSuccess, 300);
                phone.Frames(100);

                // Next after the trial's last level leads to the trial end screen, not to another
                // level.
                phone.Tap(528, 416);
                phone.Until(() => Game1.CurrentState == GameState.ProtoPlayGameEnd, 30);
                phone.Tap(400, 240);
                Assert.Equal(GameState.ProtoPlayGameEnd, Game1.CurrentState);
                phone.Frames(40);
                // 40 frames is past the first second at the 30 frames a second that Game1 asks
                // for, so this tap is taken.
                phone.Tap(400, 240);
                phone.Until(() => Game1.CurrentState == GameState.LevelSelect, 10);
            }
            // Two trial ends, and the game is still in trial, since the Guide stub answers every
            // purchase prompt unpaid.
            Assert.True(Game1.TRIAL);
        }

        [Fact]
        public void MenuPlayOpensLevelSelectAndBackOnTheMenuEndsTheGame()
        {
            bool exiting = false;
            phone.Game.Exiting += (sender, e) => exiting = true;
            phone.ToLevelSelect(1);
            phone.ToMenu();
            phone.Back();
            // Back on the menu sets the state to Exit; one more frame lets Game1 act on it and
            // raise Exiting.
            phone.Until(() => Game1.CurrentState == GameState.Exit, 30);
            phone.Frames(1);
            Assert.True(exiting);
        }
    }
}
