/*
 * Checks the game's rules by calling its classes directly: saving, locking and resetting progress,
 * loading levels, scoring and bonuses, the astronaut's flight and failures, and the math and
 * string helpers. The Phone fixture supplies the game's graphics device, the captured output and
 * the leaderboard file in isolated storage. Each test sets the static state it needs itself, such
 * as the leaderboard, LevelComplete.Init, Level.Ranks and the light manager, since GameTests and
 * earlier tests here leave those statics behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Xunit;

namespace Starcrossed.Tests
{
    /// <summary>
    /// The rules that play rests on, through the game's own classes; none of these steps the game.
    /// </summary>
    [Collection("Phone")]
    public class RuleTests
    {
        private Phone phone;

        public RuleTests(Phone phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void TheMarketplaceAnswersUnpaidSoThePurchasePromptBuysNothing()
        {
            // Empties the output first, so only what PromptPurchase writes is seen.
            phone.Said();
            // The Guide stub reports no button chosen, so the marketplace must not open and the
            // game stays in trial.
            LevelComplete.PromptPurchase(Task.CompletedTask);
            Assert.DoesNotContain("marketplace", phone.Said());
            Assert.True(Game1.TRIAL);
        }

        [Theory]
        [InlineData(99, 1)]
        [InlineData(100, 2)]
        [InlineData(299, 3)]
        public void StarsComeFromTheLevelsRanksAndALowerScoreKeepsTheHighScore(int score, int stars)
        {
            // No leaderboard file, so everything read back below was written by LevelComplete.
            Phone.RemoveLeaderboard();
            LevelComplete.Init(5);
            // Ranks set by hand: 99 reaches none and gets 1 star, 100 reaches one and gets 2, 299
            // reaches two and gets 3.
            Level.Ranks = new List<int> { 100, 200, 300 };
            LevelComplete.SortScores(new ScoreObject(TimeSpan.Zero, 0, score, 0));
            // A second, lower score of score minus 90 on the same level must leave the high score
            // and stars as they were.
            LevelComplete.SortScores(new ScoreObject(TimeSpan.Zero, 0, score - 90, 0));

            Assert.Equal(score.ToString(), Phone.Leaderboard(5).Element("HighScore").Value);
            Assert.Equal(stars.ToString(), Phone.Leaderboard(5).Element("Stars").Value);
            // Saving a score on level 5 also opens level 6.
            Assert.Equal("false", Phone.Leaderboard(6).Element("Locked").Value);
            //the scores asked for are those of the level named, whichever level was played last
            LevelComplete.Init(0);
            LevelComplete.LoadScores(5);
            Assert.Equal(score, LevelComplete.HighScore);
        }

        [Fact]
        public void TheTrialOpensNoLevelPastItsLast()
        {
            // Two more levels than the trial has, with only level 0 open.
            Phone.WriteLeaderboard(1, LevelComplete.TRIALLEVELCOUNT + 2);
            LevelComplete.Init(0);
            // Past the trial's last level, unlocking does nothing; that last level itself,
            // TRIALLEVELCOUNT, can still be unlocked.
            LevelComplete.UnlockLevel(LevelComplete.TRIALLEVELCOUNT + 1);
            LevelComplete.UnlockLevel(LevelComplete.TRIALLEVELCOUNT);
            Assert.Equal("true", Phone.Leaderboard(LevelComplete.TRIALLEVELCOUNT + 1).Element("Locked").Value);
            Assert.Equal("false", Phone.Leaderboard(LevelComplete.TRIALLEVELCOUNT).Element("Locked").Value);
        }

        [Fact]
        public void ResetProgressLeavesOnlyTheFirstLevelOpen()
        {
            Phone.WriteLeaderboard(10);
            LevelComplete.Init(0);
            // All ten were open; afterwards only level 0 is, checked over every level LevelSelect
            // counts.
            LevelComplete.ResetScores();
            Assert.Equal("false", Phone.Leaderboard(0).Element("Locked").Value);
            for (int i = 1; i < LevelSelect.LevelCount; i++)
            {
                Assert.Equal("true", Phone.Leaderboard(i).Element("Locked").Value);
            }
        }

        [Fact]
        public void LevelDataIsReadFromLevelDefinitions()
        {
            // Set up before loading, as Throw does too.
            LightManager.Initialize();
            Level level = LevelDataLoader.GetLevel(3);
            Assert.Equal("Sunrise", Level.LevelName);
            Assert.Equal(new Vector2(0, -200), level.StartPosition);
            Assert.Equal(new List<int> { 230, 350, 470 }, Level.Ranks);
            Assert.Equal(AsteroidType.Start, level.Asteroids[0].Type);
            Assert.Equal(AsteroidType.Home, level.Asteroids[1].Type);
            Assert.Equal(new Vector2(0, -1700), level.EndPosition);
            Assert.Equal(96, level.Asteroids[0].Size);
            Assert.Equal(6, Level.MaxCoins);
            // These sizes are products of floats, so they are compared to two decimal places.
            Assert.Equal(0.7f * 1280, level.Suns[0].Size, 2);
            Assert.Equal(3.5f * 512, level.PlayAreaCircles[0].Size, 2);
            // A number with no level behind it still returns a level, one with no asteroids.
            Assert.Empty(LevelDataLoader.GetLevel(99).Asteroids);
            //neither the level select nor the loader keeps the file open
            Assert.DoesNotContain(new DirectoryInfo("/proc/self/fd").GetFileSystemInfos(), fd => (fd.LinkTarget ?? "").EndsWith("LevelDefinitions.xml"));
        }

        [Fact]
        public void GeneratedTexturesKeepTheirColoursTransparency()
        {
            // A 1×1 texture of black at alpha 128; the texel read back must keep alpha 128, not
            // come out opaque.
            ContentHandler.GenerateTexture2D("halfblack", phone.Game.GraphicsDevice, 1, 1, new Color(0, 0, 0, 128));
            Color[] texel = new Color[1];
            ContentHandler.GetTexture2D("halfblack").GetData(texel);
            Assert.Equal(128, texel[0].A);
        }

        [Fact]
        public void CinematicBarsFadeInToTheirFullHeight()
        {
            // Ten updates with FadeIn on bring the bars exactly to MaxBarHeight, with no
            // overshoot.
            CinematicBars bars = new CinematicBars();
            bars.FadeIn = true;
            for (int i = 0; i < 10; i++)
            {
                bars.Update();
            }
            Assert.Equal(bars.MaxBarHeight, bars.BarHeight);
        }

        /// <summary>
        /// Loads a level as Game1 does, stands the astronaut at its start and throws him as a blast would.
        /// </summary>
        private static Astronaut Throw(int levelnumber, Vector2 direction, float force, out Level level)
        {
            LightManager.Initialize();
            level = LevelDataLoader.GetLevel(levelnumber);
            Astronaut astronaut = new Astronaut(level.StartPosition);
            // Snaps the astronaut from the level's start position onto the nearest asteroid, so
            // the blast throws him off it.
            astronaut.SnapToClosest(level.Asteroids);
            astronaut.AsteroidExplosion(direction, force);
            return astronaut;
        }

        [Theory]
        [InlineData(8, 38)]
        [InlineData(6, 43)]
        public void TheSunsOrbBurnsAndABlackHoleSwallows(int levelnumber, float degrees)
        {
            //thrown as hard as a full shot, the given degrees clockwise from straight up
            float angle = MathHelper.ToRadians(degrees);
            Level level;
            // Screen y grows downward, so straight up is (0, −1) and d degrees clockwise is (sin
            // d, −cos d): 38 degrees gives about (0.616, −0.788).
            Astronaut astronaut = Throw(levelnumber, new Vector2((float)Math.Sin(angle), -(float)Math.Cos(angle)), 0.85f, out level);
            InGameState state = InGameState.GamePlay;
            // At most 100 updates; the loop stops once the state leaves GamePlay.
            for (int i = 0; i < 100 && state == InGameState.GamePlay; i++)
            {
                astronaut.Update(ref level, ref state, TimeSpan.Zero);
            }
            Assert.Equal(InGameState.GameEndFailure, state);
        }

        [Fact]
        public void SpaceFreezesAtTheThermometersLowerLimit()
        {
            Level level;
            // A faint push to the left, force 0.01, on level 0.
            Astronaut astronaut = Throw(0, new Vector2(-1, 0), 0.01f, out level);
            InGameState state = InGameState.GamePlay;
            int updates = 0;
            // 1000 only bounds the loop; the freeze must come at update 250 exactly.
            while (state == InGameState.GamePlay && updates < 1000)
            {
                astronaut.Update(ref level, ref state, TimeSpan.Zero);
                updates++;
            }
            //space takes half a degree an update from 125: below 1 after 249 updates, which the 250th sees
            Assert.Equal(InGameState.GameEndFailure, state);
            Assert.Equal(250, updates);
        }

        /// <summary>
        /// Level 0 has 6 coins: after one second the bonus is 6 × 50 − 100 = 200; after four, 300 −
        /// 400 is below zero and the bonus comes out 0.
        /// </summary>
        [Theory]
        [InlineData(1, 6 * 50 - 100)]
        [InlineData(4, 0)]
        public void TheTimeBonusIsFiftyACoinLessAHundredASecond(int seconds, int bonus)
        {
            Level level;
            Astronaut astronaut = Throw(0, new Vector2(-1, 0), 0.01f, out level);
            InGameState state = InGameState.GamePlay;
            for (int i = 0; i < seconds; i++)
            {
                astronaut.Update(ref level, ref state, TimeSpan.FromSeconds(1));
            }
            astronaut.EndLevel();
            Assert.Equal(bonus, astronaut.TimeBonus);
        }

        [Fact]
        public void TheCoinMultiplierRisesWithEachCoinAndExpires()
        {
            // Each coin is multiplied by a multiplier that rises by one per coin: 10×1 + 10×2 +
            // 30×3 = 120.
            Score score = new Score();
            score.Init();
            score.Add(10, Vector2.Zero);
            score.Add(10, Vector2.Zero);
            score.Add(30, Vector2.Zero);
            Assert.Equal(10 + 20 + 90, score.TotalScore);
            // After 30 updates the multiplier still reads 4, the value the next coin would get;
            // the 31st update ends it, so the next 10 counts at face value.
            for (int i = 0; i < 30; i++)
            {
                score.Update();
            }
            Assert.Equal(4, score.GetMultiplier);
            score.Update();
            score.Add(10, Vector2.Zero);
            Assert.Equal(10 + 20 + 90 + 10, score.TotalScore);
        }

        [Fact]
        public void ParticlesAndTextsPastTheirPoolsAreLeftOut()
        {
            //six explosions take more than the 700 pooled particles, 21 coins more than the 20 texts
            ParticleEffect.Reset();
            for (int i = 0; i < 6; i++)
            {
                ParticleEffect.CreateNewExplosion(Vector2.Zero, new Vector2(0, -1), 1);
            }
            // Every pooled particle is in use and the rest were dropped without error.
            Assert.Equal(ParticleEffect.ParticleCount, ParticleEffect.ActiceCount);
            ParticleEffect.Reset();
            Score score = new Score();
            score.Init();
            for (int i = 0; i < 21; i++)
            {
                // 21 × 10 = 210 at face value, though the 21st text has no pool slot.
                score.AddWithoutMultiplier(10, Vector2.Zero);
            }
            Assert.Equal(210, score.TotalScore);
            // 31 updates of the texts, with the pool overfilled, must run without throwing.
            for (int i = 0; i <= 30; i++)
            {
                ScreenTextManager.Update();
            }
        }

        [Fact]
        public void FlightAndLandingBonusesBeginPastTheirThresholds()
        {
            // The flight bonus is measured from the reset point to LandPos: 1500 away gives
            // nothing, 2000 gives 300.
            AerialBonus.Reset(Vector2.Zero);
            AerialBonus.LandPos = new Vector2(0, 1500);
            Assert.Equal(0, AerialBonus.CalculateFlightBonus());
            AerialBonus.LandPos = new Vector2(0, 2000);
            Assert.Equal(300, AerialBonus.CalculateFlightBonus());
            // The momentum bonus is zero at 2 and 150 at 2.5.
            Assert.Equal(0, AerialBonus.CalculateMomentumBonus(2));
            Assert.Equal(150, AerialBonus.CalculateMomentumBonus(2.5f));
        }

        [Fact]
        public void TheTimerStopsAtNineMinutesFiftyNine()
        {
            Timer timer = new Timer();
            // 9.5 plus 1 minutes would pass ten minutes; the timer stops at 9:59.999.
            timer.Run(TimeSpan.FromMinutes(9.5));
            timer.Run(TimeSpan.FromMinutes(1));
            Assert.Equal(new TimeSpan(0, 0, 9, 59, 999), timer.CurrentTime);
        }

        [Fact]
        public void SlerpTakesTheShortWayAcrossTheSeamAtPi()
        {
            // Halfway from 3 to −3 radians, the short way crosses ±π, each end being about 0.14
            // from it, rather than passing through 0; only the size is checked, since the sign at
            // π could go either way.
            Assert.Equal(Math.PI, Math.Abs(Spinor.Slerp2D(3f, -3f, 0.5f)), 3);
            // Away from the seam it is a plain blend: 0.5.
            Assert.Equal(0.5, Spinor.Slerp2D(0f, 1f, 0.5f), 3);
        }

        [Fact]
        public void TheInverseOfASpinorUndoesIt()
        {
            // A spinor of angle 1.2 scaled by 2; multiplied by its inverse, it must give length 1
            // and angle 0.
            Spinor spinor = new Spinor(1.2f).GetScale(2);
            Spinor product = spinor * spinor.GetInvert;
            Assert.Equal(1, product.Length, 4);
            Assert.Equal(0, product.Angle, 4);
        }

        [Fact]
        public void ConcatWritesNegativesAndPadding()
        {
            Assert.Equal("-42", new StringBuilder().Concat(-42).ToString());
            // int.MinValue has no positive counterpart in int, so its digits are checked apart
            // from −42.
            Assert.Equal("-2147483648", new StringBuilder().Concat(int.MinValue).ToString());
            // The second argument pads with zeros to that many digits; in −005 the minus sign goes
            // before the padding.
            Assert.Equal("007", new StringBuilder().Concat(7, 3).ToString());
            Assert.Equal("-005", new StringBuilder().Concat(-5, 3).ToString());
            // 255 in base 16 with no padding.
            Assert.Equal("FF", new StringBuilder().Concat(255u, 0, '0', 16).ToString());
            Assert.Equal("-0.50", new StringBuilder().Concat(-0.5f, 2).ToString());
            // Floats to the given number of decimals: 1.05 keeps its digits although it is not
            // exact in binary, and 0.999999 rounds up to 1.00000, carrying into the integer part.
            Assert.Equal("1.05000", new StringBuilder().Concat(1.05f, 5).ToString());
            Assert.Equal("1.00000", new StringBuilder().Concat(0.999999f, 5).ToString());
        }
    }
}
