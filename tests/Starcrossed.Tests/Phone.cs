using System;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = 1)]

namespace Starcrossed.Tests
{
    [CollectionDefinition("Phone")]
    public class PhoneCollection : ICollectionFixture<Phone>
    {
    }

    /// <summary>
    /// The one game of the test run, joined to the phone's stand-ins as Program does and driven as a player drives it.
    /// </summary>
    public class Phone : IDisposable
    {
        public Game1 Game;
        public PhoneInput Input;
        public StringWriter Output = new StringWriter();
        public int FrameCount;
        public int SplashFrames;

        public Phone()
        {
            Console.SetOut(Output);
            RemoveLeaderboard();
            Game = new Game1();
            Input = Program.Join(Game);
            //two taps skip the team logo, then the studio logo
            Frames(2);
            Tap(400, 240);
            Tap(400, 240);
            Until(() => Game1.CurrentState == GameState.Menu);
            SplashFrames = FrameCount;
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

        public static string Leaderboard()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!storage.FileExists("Leaderboard.xml"))
                {
                    return null;
                }
                using (StreamReader reader = new StreamReader(storage.OpenFile("Leaderboard.xml", FileMode.Open)))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
                FrameCount++;
            }
        }

        public void Until(Func<bool> done, int max = 3000)
        {
            for (int i = 0; !done(); i++)
            {
                Assert.True(i < max, "the game did not get there in " + max + " frames");
                Frames(1);
            }
        }

        public void Tap(float x, float y)
        {
            Input.Touch(TouchLocationState.Pressed, new Vector2(x, y));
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
            for (int i = 1; i <= steps; i++)
            {
                Input.Touch(TouchLocationState.Moved, Vector2.Lerp(from, to, i / (float)steps));
                Frames(1);
            }
            Input.Touch(TouchLocationState.Released, to);
            Frames(2);
        }

        public void Back()
        {
            Input.PressBack();
            Frames(1);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
