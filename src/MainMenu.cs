/*
 * Runs the static main menu: a play button rides a circular arc around a point left of the screen,
 * and its position is recomputed from one shared angle. A start transition swings the button in
 * and slides the title on. A tap or Back starts an end transition that swings the button away and
 * slides and fades the title, then writes the chosen GameState back through Update's ref
 * parameter. Init builds the sprites once and calls Begin. Update and Draw run each frame and
 * drive particle smoke, the glow pulse and OptionsMenu. Taps and Back are ignored while
 * OptionsMenu shows credits or a score reset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Input;

namespace Starcrossed
{
    public static class MainMenu
    {
        /// <summary>
        /// This is the wheel angle in radians. SetButton turns it into the button position, and
        /// both transitions animate it.
        /// </summary>
        static float angle = 0;
        static int chimneytimer = 0;
        /// <summary>
        /// The number of frames between chimney smoke puffs. Update sets it each frame from the
        /// angle.
        /// </summary>
        static int chimneytimermax = 10;
        static int spaceshipsmoketimer = 0;
        static bool endtransition = false;
        static int endtransitiontime = 0;
        static bool startTransition = false;
        static int startTransitiontime = 0;
        /// <summary>
        /// These static initialisers read Camera values once, when the class is first used.
        /// </summary>
        static Vector2 selectwheelcenter = new Vector2(-250, Camera.ScreenCenter.Y);
        /// <summary>
        /// The button's offset from the wheel center before rotation.
        /// </summary>
        static Vector2 selectitemdistance = new Vector2(75, -450);
        private static Vector2 titleposition = Vector2.Zero;
        private static int titlealpha = 255;
        private static Vector2 titleforwardEndDestination = new Vector2(Camera.ScreenWidth, 0);
        private static Vector2 titlebackwardEndDestination = new Vector2(-Camera.ScreenWidth, 0);
        /// <summary>
        /// The title starts a full screen to the left, less 100 pixels.
        /// </summary>
        private static Vector2 titlestartposition = new Vector2(-Camera.ScreenWidth + 100, 0);

        //Graphics:
        const string menubackground = "Graphics/menu_background";
        const string menutitle = "Graphics/menu_title";
        const string menuforeground = "Graphics/menu_foreground";
        const string playglow = "Graphics/menu_play_button_glow";

        const int spaceshipsmokemax = 15;
        const int endtransitionmax = 15;
        const float endtransitionspeed = .115f;
        const float titlefadespeed = .1f;
        const int startTransitionmax = 80;
        const float startTransitionspeed = .1f;

        static Sprite StartButton;
        public static Sprite TrialBanner;

        static float counter = 0;

        static Vector2 startbuttonposition;

        private static GameState endtransitiongamestate;

        public static void Init()
        {
            // The sprites are created only once, so calling Init again keeps them and just
            // restarts the menu through Begin.
            if (StartButton == null)
            {
                startbuttonposition = Vector2.Zero;
                StartButton = new Sprite(new Vector2(-500, -500), "Graphics/menu_play_button");
            }

            if (TrialBanner == null)
            {
                TrialBanner = new Sprite(new Vector2(Camera.ScreenWidth, 10), "Graphics/trial_banner");
            }

            Begin();
        }

        public static void Begin()
        {
            SetButton();

            BeginStartTransition();
        }

        public static void Update(ref GameState gamestate)
        {
            // This phase drives the button bob and glow pulse, and it wraps at 2π.
            counter += 0.05f;
            if (counter > MathHelper.TwoPi) counter -= MathHelper.TwoPi;

            // During the start transition the button sits exactly on the arc. The bob below then
            // replaces this unless an end transition is running.
            if (startTransition)
            {
                UpdateStartTransition();
                StartButton.Position = startbuttonposition;
            }

            if (endtransition)
            {
                UpdateEndTransition(ref gamestate);
                StartButton.Position = startbuttonposition;
                chimneytimermax = 0;
            }
            else
            {
                // At rest the button bobs up to 10 pixels up and down.
                StartButton.Position = startbuttonposition - new Vector2(0, (float)Math.Sin(counter) * 10);

                // Taps are only handled while no options overlay is showing.
                if (!OptionsMenu.IsCreditsDisplayed && !OptionsMenu.ResettingScores && !OptionsMenu.ShowScoresResetMessage)
                {
                    HandleTouchInput();
                }
            }

            // Smoke comes every frame while the angle is 0.1 rad or more from its π/2 rest angle.
            // At rest the timer counts 0..10, so a puff comes every 11th frame.
            if (MathHelper.Distance(angle, MathHelper.PiOver2) > 0.1f)
            {
                chimneytimermax = 0;
            }
            else
            {
                chimneytimermax = 10;
            }

            if (chimneytimer < chimneytimermax)
            {
                chimneytimer++;
            }
            else
            {
                ParticleEffect.CreateGUIChimneySmoke(StartButton.Position + new Vector2(110, -105));
                chimneytimer = 0;
            }

            // The spaceship puff comes every 16th frame (0..15 counted, then one emit).
            if (spaceshipsmoketimer < spaceshipsmokemax)
            {
                spaceshipsmoketimer++;
            }
            else
            {
                ParticleEffect.CreateGUISpaceShipSmoke(new Vector2(725, 60));
                spaceshipsmoketimer = 0;
            }

            if (!OptionsMenu.IsCreditsDisplayed && !OptionsMenu.ResettingScores && !OptionsMenu.ShowScoresResetMessage)
            {
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                {
                    // Back during an end transition heading to level select cancels it and swings
                    // the button back in. Any other Back starts the exit transition.
                    if (endtransition && endtransitiongamestate == GameState.LevelSelect)
                    {
                        endtransition = false;
                        endtransitiontime = 0;
                        BeginStartTransition();
                    }
                    else
                    {
                        BeginEndTransition(GameState.Exit);
                        OptionsMenu.End();
                    }
                    AudioHandler.PlaySoundEffect("Sounds/backbutton");
                }
            }

            // OptionsMenu is updated every frame, whatever state the transitions are in.
            OptionsMenu.Update(ref gamestate);

            ParticleEffect.Update();
        }

        private static void HandleTouchInput()
        {
            foreach (GestureSample g in TouchHandler.GestureList)
            {
                switch (g.GestureType)
                {
                    case GestureType.Tap:
                        // The tap point is truncated to whole pixels before testing the button
                        // bounds.
                        if (StartButton.HitBounds.Contains(new Point((int)g.Position.X, (int)g.Position.Y)))
                        {
                            Vibration.ButtonClick();
                            BeginEndTransition(GameState.LevelSelect);
                            OptionsMenu.End();
                            AudioHandler.PlaySoundEffect("Sounds/menubutton");
                        }
                        break;
                    default: break;
                }
            }
        }

        public static void Draw(SpriteBatch spritebatch)
        {
            spritebatch.Draw(ContentHandler.GetTexture2D(menubackground), Vector2.Zero, Color.White);

            ParticleEffect.DrawGUI(spritebatch);

            StartButton.Draw(spritebatch, Color.White);
            // The glow sits at the button's top-left. Its alpha follows (sin(2·counter)+1)·128, so
            // it pulses twice per bob cycle.
            spritebatch.Draw(ContentHandler.GetTexture2D(playglow), StartButton.Position - StartButton.Origin, Color.FromNonPremultiplied(255, 255, 255,(int)((Math.Sin(counter * 2) + 1) * 128)));

            spritebatch.Draw(ContentHandler.GetTexture2D(menutitle), titleposition, Color.FromNonPremultiplied(255, 255, 255, titlealpha));
            spritebatch.Draw(ContentHandler.GetTexture2D(menuforeground), new Vector2(400, 0), Color.White);

            OptionsMenu.Draw(spritebatch);

            if (Game1.TRIAL) spritebatch.Draw(TrialBanner.Texture, new Vector2(Camera.ScreenWidth - 128, 0), Color.White);
        }

        private static void SetButton()
        {
            // The offset (75,-450) is rotated about Z by the angle and added to the center. At
            // angle π/2 the rotation gives (450,75), so the button sits at (200, ScreenCenter.Y +
            // 75).
            startbuttonposition = selectwheelcenter + Vector2.Transform(selectitemdistance, Matrix.CreateRotationZ(angle));
        }

        #region end

        private static void BeginEndTransition(GameState GameState)
        {
            titlealpha = 255;
            startTransition = false;
            endtransitiongamestate = GameState;
            endtransition = true;
            // A transition already running keeps its remaining frames, so changing the target does
            // not lengthen it.
            if (endtransitiontime == 0)
                endtransitiontime = endtransitionmax;
        }

        /// <summary>
        /// For 15 frames this eases the angle toward a fixed target and moves and fades the title.
        /// On the next call it clears the flag and hands the chosen state to the caller.
        /// </summary>
        private static void UpdateEndTransition(ref GameState GameState)
        {
            if (endtransitiontime > 0)
            {
                endtransitiontime--;

                angle = Spinor.Slerp2D(angle, 2.7488937f, endtransitionspeed);
                if (endtransitiongamestate == GameState.LevelSelect)
                {
                    titleposition = Vector2.Lerp(titleposition, titleforwardEndDestination, endtransitionspeed);
                }
                else
                {
                    titleposition = Vector2.Lerp(titleposition, titlebackwardEndDestination, endtransitionspeed);
                }
                // The int truncation speeds up the fade: 255 becomes 204, then 163, then 130, and
                // so on.
                titlealpha = (int)MathHelper.Lerp(titlealpha, 0, titlefadespeed * 2);

                SetButton();
            }
            else
            {
                endtransition = false;
                // The caller's gamestate only changes here, one frame after the countdown reaches
                // zero.
                GameState = endtransitiongamestate;
            }
        }

        #endregion
        #region start

        /// <summary>
        /// This resets the angle and title to their start pose and restarts the 80-frame swing in.
        /// It also cancels any end transition.
        /// </summary>
        private static void BeginStartTransition()
        {
            titlealpha = 255;
            angle = 0.3926991f;
            endtransition = false;
            startTransition = true;
            startTransitiontime = startTransitionmax;
            titleposition = titlestartposition;
        }

        private static void UpdateStartTransition()
        {
            if (startTransitiontime > 0)
            {
                startTransitiontime--;
                // The target π/2 is the rest angle that the chimney timer tests for.
                angle = Spinor.Slerp2D(angle, MathHelper.PiOver2, startTransitionspeed);

                // Only X eases, by 10% per frame. After 80 frames about 0.9^80, or 0.0002, of the
                // starting offset is left.
                titleposition.X = MathHelper.Lerp(titleposition.X, 0, startTransitionspeed);
                SetButton();
            }
            else
            {
                startTransition = false;
            }
        }

        #endregion
    }
}
