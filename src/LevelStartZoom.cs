/*
 * Plays the level-opening cinematic. Initialize resets the shared static state and parks the
 * camera over the level center. Each Update then advances Timer, which drives the letterbox bars,
 * the title slide, a one-time fanfare and the camera move, and once Timer reaches TimerMax it
 * hands control to the next in-game state. Draw renders the bars, the title and a fading menu
 * background. Because all state is static, Initialize must run before each new sequence.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
namespace Starcrossed
{
    public static class LevelStartZoom
    {
        const int TimerMax = 200;
        const int ZoomStart = 100;
        static int timertick = 1;
        static int Timer;
        static float MaxZoomOut;
        static Vector2 LevelCenter;
        static Vector2 StartPosition;
        static CinematicBars Bars = new CinematicBars();
        static float backgroundscale;
        static Vector2 backgroundpos;
        static string titletext;
        static Vector2 titleorigin;
        static Vector2 titleposition = new Vector2(Camera.ScreenCenter.X, -Bars.MaxBarHeight);
        static GameState previousgamestate;

        /// <summary>
        /// Initializes the level start sequence
        /// </summary>
        /// <param name="level">The level currently being played</param>
        /// <param name="startPosition">The player's position</param>
        public static void Initialize(Level level, Vector2 startPosition,GameState previousState)
        {
            previousgamestate = previousState;
            backgroundscale = 4;
            backgroundpos = new Vector2(-100, -300);
            Timer = 0;
            timertick = 1;
            // The zoom-out shrinks as LevelSize grows, so larger levels are framed from farther
            // away.
            MaxZoomOut = (450) / level.LevelSize;
            LevelCenter = level.LevelCenter;
            StartPosition = startPosition;
            Bars.BarHeight = Bars.MaxBarHeight;
            titletext = (Level.LevelNumber + 1) + ". " + Level.LevelName;
            titleorigin = ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet").MeasureString(titletext) * 0.5f;
            titleposition = new Vector2(Camera.ScreenCenter.X, -Bars.MaxBarHeight*0.5f);
            // Initialize camera position
            Camera.Position = LevelCenter;
            // This starts at 90% of MaxZoomOut, the same value Update's first lerp starts from, so
            // the first frame does not jump.
            Camera.ZoomLevel = MaxZoomOut - MaxZoomOut * 0.1f;
        }

        /// <summary>
        /// Updates the sequence
        /// </summary>
        public static void Update(ref InGameState Ingamestate)
        {
            Bars.Update();
            if (Timer < TimerMax)
            {
                // The bars stay full until Timer reaches 150 and then shrink linearly to zero at
                // 200; for example, Timer 175 gives 25/50, about half height.
                Bars.BarHeight = MathHelper.Clamp((TimerMax - Timer) * Bars.MaxBarHeight / 50, 0, Bars.MaxBarHeight);
                if (Timer < 50)
                {
                    // For the first 50 ticks the title moves halfway to its target each frame,
                    // easing down from above the screen.
                    titleposition.Y = MathHelper.Lerp(titleposition.Y, (Bars.MaxBarHeight * 0.5f) - (Bars.MaxBarHeight - Bars.BarHeight), 0.5f);
                }
                else
                {
                    // After that the title is pinned to the bar edge, so it lifts away as the bars
                    // retract.
                    titleposition = new Vector2(Camera.ScreenCenter.X, (Bars.MaxBarHeight * 0.5f) - (Bars.MaxBarHeight - Bars.BarHeight));
                }
                if (Timer == 0)
                {
                    AudioHandler.PlaySoundEffect("Sounds/level_start_fanfare");
                }
                
                // Min keeps Timer at exactly TimerMax even with a step of 10, so the hand-off
                // branch is reached. Timer starts at 0, so the fanfare still plays once.
                Timer = System.Math.Min(Timer + timertick, TimerMax);
                if (Timer > ZoomStart)
                {
                    // The progress fraction runs from 0 to 1 over ticks 100 to 200. For example,
                    // Timer 150 gives 0.5: the camera is midway to the player and the zoom is
                    // midway between MaxZoomOut and 0.5.
                    Camera.Position = Vector2.Lerp(LevelCenter, StartPosition, (Timer - ZoomStart) / (float)(TimerMax - ZoomStart));
                    Camera.ZoomLevel = MathHelper.Lerp(MaxZoomOut, 0.5f, (Timer - ZoomStart) / (float)(TimerMax - ZoomStart));
                }
                else
                {
                    Camera.Position = LevelCenter;
                    Camera.ZoomLevel = MathHelper.Lerp(MaxZoomOut - MaxZoomOut / 10, MaxZoomOut, Timer / (float)ZoomStart);
                    backgroundscale += (.01f);
                    backgroundpos -= new Vector2(1, 1);
                    
                }
            }
            else
            {
                // Level 0 shows the tutorial before gameplay.
                if (LevelSelect.LevelNumber == 0)
                {
                    HowToPlay.Begin();
                    Ingamestate = InGameState.HowToPlay;
                }
                else
                {
                    Ingamestate = InGameState.GamePlay;
                }
            }
            // Input is read after the timer step, so a touch speeds up the sequence from the next
            // frame on; the faster step lasts until Initialize resets it.
            HandleTouchInput();
        }

        /// <summary>
        /// Handles touch input
        /// </summary>
        private static void HandleTouchInput()
        {
            if (TouchHandler.GetTouchCollection.Count > 0)
            {
                timertick = 10;
            }
        }

        /// <summary>
        /// Returns true if the zoom part of the sequence has started
        /// </summary>
        public static bool IsZoomStarted
        {
            get { return (Timer > ZoomStart); }
        }

        /// <summary>
        /// Draws the cinematic bars effect
        /// </summary>
        public static void Draw(SpriteBatch spritebatch)
        {
            Bars.Draw(spritebatch);
            spritebatch.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), titletext, titleposition, Color.White, 0, titleorigin, 1, SpriteEffects.None, 1f);

            // The alpha 255 - 5.1*Timer reaches 0 at Timer 50, so the overlay is drawn only while
            // it is visible, and only when arriving from level select.
            if (Timer < 50 && previousgamestate == GameState.LevelSelect)
            {
                spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/menu_background"), backgroundpos, null, Color.FromNonPremultiplied(255, 255, 255, 255 - (int)(5.1f * Timer)), 0, Vector2.Zero, backgroundscale, SpriteEffects.None, 1);
            }
        }
    }
}
