/*
 * Shows two logos for about 100 updates and does the game's bulk loading behind them. Draw sets a
 * flag after its first call, and the next Update runs the full load once, so a logo is already on
 * screen while loading happens. Update advances the timer and switches gamestate to Menu once the
 * timer passes its maximum; taps shorten the wait.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Starcrossed
{
    public static class SplashScreen
    {
        private static bool drawn = false, loaded = false;

        private static Sprite TeamLogo = new Sprite(Camera.ScreenCenter, "Graphics/logo_team");
        private static Sprite StudioLogo = new Sprite(Camera.ScreenCenter, "Graphics/logo_melraren");
        
        private static int SplashTimer = 0;
        private static int SplashTimerMax = 100;

        public static void Update(ref GameState gamestate)
        {
            // Loading waits until Draw has run once, and the loaded flag keeps it from running a
            // second time.
            if (drawn && !loaded)
            {
                InitializeAndLoadEverything();
                loaded = true;
            }

            SplashTimer++;

            // The menu starts at timer 101; the state changes only through the ref parameter.
            if (SplashTimer > SplashTimerMax)
            {
                gamestate = GameState.Menu;
            }

            HandleTouch();
        }

        private static void InitializeAndLoadEverything()
        {
            /*Doing heavy initialization and resource loading in splashscreen to give the splash more time to show.
             */

            ContentHandler.LoadAll();

            AudioHandler.LoadAll();

            ScreenTextManager.Initialize();
            ParticleEffect.Init();

            MainMenu.Init();
            OptionsMenu.Init();
            Paused.Init();
            LevelSelect.Init();
            LevelComplete.Init();
            LevelFailed.Init();
            HeatOverlay.Init();
        }

        private static void HandleTouch()
        {
            if (TouchHandler.GestureList.Count > 0)
            {
                GestureSample gesture = TouchHandler.GetGesture;

                switch (gesture.GestureType)
                {
                    case GestureType.Tap:
                        {
                            // A tap before the halfway point jumps the timer to 50, which switches
                            // to the studio logo. A tap after halfway jumps it to 100, so the next
                            // Update reaches the menu. A tap at exactly 50 changes nothing.
                            if (SplashTimer < SplashTimerMax * 0.5f)
                            {
                                SplashTimer = (int)(SplashTimerMax * 0.5f);
                            }
                            if (SplashTimer > SplashTimerMax * 0.5f)
                            {
                                SplashTimer = SplashTimerMax;
                            }
                            break;
                        }

                    default:
                        break;
                }
            }
        }

        public static void Draw(SpriteBatch spritebatch)
        {
            // The team logo shows while the timer is below 50, and the studio logo from 50 on.
            if (SplashTimer < SplashTimerMax / 2)
            {
                TeamLogo.Draw(spritebatch);
            }
            else
            {
                StudioLogo.Draw(spritebatch);
            }

            if (!drawn)
                drawn = true;
        }
    }
}
