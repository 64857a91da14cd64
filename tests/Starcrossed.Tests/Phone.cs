using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = 1)]
[assembly: TestCaseOrderer("Starcrossed.Tests.InWrittenOrder", "Starcrossed.Tests")]

namespace Starcrossed.Tests
{
    /// <summary>
    /// One Phone serves both test classes: the collection builds it once and never runs them side
    /// by side.
    /// </summary>
    [CollectionDefinition("Phone")]
    public class PhoneCollection : ICollectionFixture<Phone>
    {
    }

    /// <summary>
    /// Runs a class's tests in the order they are written: the one game walks through them as a player would.
    /// </summary>
    public class InWrittenOrder : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // Methods' metadata tokens follow their order in the source file, so tests run top to
            // bottom, each building on the last.
            return testCases.OrderBy(t => t.TestMethod.Method.ToRuntimeMethod().MetadataToken);
        }
    }

    /// <summary>
    /// The one game of the test run, joined to the phone's stand-ins as Program does and driven as a player drives it.
    /// </summary>
    public class Phone : IDisposable
    {
        public Game1 Game;
        public PhoneInput Input;
        public int SplashFrames;
        private StringWriter output = new StringWriter();

        public Phone()
        {
            Console.SetOut(output);
            // Makes this a first run, in which the game must create its own leaderboard.
            RemoveLeaderboard();
            Game = new Game1();
            Input = Program.Join(Game);
            //two taps skip the team logo, then the studio logo
            Frames(2);
            Tap(400, 240);
            Tap(400, 240);
            Until(() => Game1.CurrentState == GameState.Menu);
            // At least 10: the 2 frames plus 4 per tap.
            SplashFrames = frames;
        }

        private int frames;

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
                frames++;
            }
        }

        public void Until(Func<bool> done, int max = 1500)
        {
            // The condition is checked before each frame, so one already met runs no frames; the
            // test fails once max frames have run without it.
            for (int i = 0; !done(); i++)
            {
                Assert.True(i < max, "the game did not get there in " + max + " frames");
                Frames(1);
            }
        }

        /// <summary>
        /// The screen of the level being played, which Game1 keeps to itself.
        /// </summary>
        public InGameState Screen
        {
            // Reads a private field by name; renaming ingamestate breaks every test that uses
            // Screen.
            get { return (InGameState)typeof(Game1).GetField("ingamestate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
        }

        /// <summary>
        /// What the vibrator and the marketplace were asked since the last call.
        /// </summary>
        public string Said()
        {
            string said = output.ToString();
            // Cleared so the next call sees only later output.
            output.GetStringBuilder().Clear();
            return said;
        }

        public void Tap(float x, float y)
        {
            Input.Touch(TouchLocationState.Pressed, new Vector2(x, y));
            // A tap takes four frames: two held and two released.
            Frames(2);
            Input.Touch(TouchLocationState.Released, new Vector2(x, y));
            Frames(2);
        }

        /// <summary>
        /// Drags the finger from one point to another in the given number of frames, then lifts it.
        /// </summary>
        public void Drag(Vector2 from, Vector2 to, int steps)
        {
            Input.Touch(TouchLocationState.Pressed, from);
            Frames(1);
            // Starts at 1 so the last move lands exactly on to; a drag takes steps + 3 frames.
            for (int i = 1; i <= steps; i++)
            {
                Input.Touch(TouchLocationState.Moved, Vector2.Lerp(from, to, i / (float)steps));
                Frames(1);
            }
            Input.Touch(TouchLocationState.Released, to);
            Frames(2);
        }

        /// <summary>
        /// Aims from the middle of the screen and fires: the blast throws the astronaut the given number of degrees
        /// clockwise from straight up, as hard as power (0 to 1) asks.
        /// </summary>
        public void Fire(float degrees, float power)
        {
            double angle = MathHelper.ToRadians(degrees);
            // Power 1 drags 135 px, 0.3 about 79 and 0 still 55. The finger moves opposite the
            // throw, so 0° drags straight down.
            float length = 55 + power * 80;
            Drag(Camera.ScreenCenter, Camera.ScreenCenter + new Vector2(-(float)Math.Sin(angle), (float)Math.Cos(angle)) * length, 3);
        }

        public void Back()
        {
            Input.PressBack();
            Frames(1);
        }

        /// <summary>
        /// The game window loses focus, as the phone sending the game to the background.
        /// </summary>
        public void LoseFocus()
        {
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            PropertyInfo active = platform.GetType().GetProperty("IsActive");
            active.SetValue(platform, false);
            active.SetValue(platform, true);
        }

        /// <summary>
        /// Backs out to the main menu and lets it settle.
        /// </summary>
        public void ToMenu()
        {
            while (Game1.CurrentState != GameState.Menu)
            {
                GameState state = Game1.CurrentState;
                Back();
                // Each Back must change the state within 60 frames, so a Back that does nothing
                // fails instead of looping forever.
                Until(() => Game1.CurrentState != state, 60);
            }
            Frames(90);
        }

        /// <summary>
        /// Backs out to the main menu and opens the options sprocket's fan.
        /// </summary>
        public void OpenOptions()
        {
            ToMenu();
            // (752, 432) is the sprocket.
            Tap(752, 432);
            Frames(30);
        }

        /// <summary>
        /// For a player who has opened the given number of levels, backs out to the main menu, taps Play
        /// and waits for the level select wheel.
        /// </summary>
        public void ToLevelSelect(int open)
        {
            WriteLeaderboard(open);
            ToMenu();
            Tap(200, 315);
            Until(() => Game1.CurrentState == GameState.LevelSelect);
            Frames(60);
        }

        /// <summary>
        /// Taps a level on the wheel and waits until it can be played; level 1 first shows How To Play, closed by Back.
        /// </summary>
        public void StartLevel(float x, float y)
        {
            Tap(x, y);
            Until(() => Game1.CurrentState == GameState.InGame);
            Until(() => Screen != InGameState.GameStart);
            if (Screen == InGameState.HowToPlay)
            {
                Back();
                Until(() => Screen == InGameState.GamePlay);
            }
        }

        /// <summary>
        /// For a player who has opened every level, turns the wheel up to its last level and starts it.
        /// </summary>
        public void StartLastLevel()
        {
            ToLevelSelect(10);
            // Dragging 360 px upward over 8 steps turns the wheel to its last level.
            Drag(new Vector2(175, 420), new Vector2(175, 60), 8);
            Frames(60);
            StartLevel(175, 240);
        }

        public static void RemoveLeaderboard()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (storage.FileExists("Leaderboard.xml"))
                {
                    storage.DeleteFile("Leaderboard.xml");
                }
            }
        }

        /// <summary>
        /// Writes the progress of a player who has opened the given number of levels, of count in all.
        /// </summary>
        public static void WriteLeaderboard(int open, int count = 10)
        {
            XDocument document = new XDocument(new XElement("Levels"));
            for (int i = 0; i < count; i++)
            {
                // Locked is written as lower-case true or false; open 0 locks every level and open
                // ≥ count opens them all.
                document.Root.Add(new XElement("Level", new XAttribute("Number", i),
                    new XElement("HighScore", 0), new XElement("Stars", 0), new XElement("Locked", i >= open)));
            }
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // CreateFile replaces any file already there.
                using (Stream stream = storage.CreateFile("Leaderboard.xml"))
                {
                    document.Save(stream);
                }
            }
        }

        public static XElement Leaderboard(int level)
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (Stream stream = storage.OpenFile("Leaderboard.xml", FileMode.Open))
                {
                    // Returns null for a number the file lacks, and throws if there is no file.
                    return XDocument.Load(stream).Root.Elements("Level").FirstOrDefault(l => (int)l.Attribute("Number") == level);
                }
            }
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
