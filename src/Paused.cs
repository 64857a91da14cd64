/*
 * Runs the pause overlay as a static state machine in the same pattern as the level-failed screen,
 * with an options menu updated alongside it and a dimmed background. Init builds the menu, so it
 * must run before Update or Draw. Resume, Restart and Back to menu each close the options menu,
 * then start an exit that slides the three buttons off-screen. After ten ticks of counting, the
 * exit writes the pending state into the caller's gs and resets it to Paused. While credits are
 * shown or scores are being reset, everything after the button handling is frozen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;

namespace Starcrossed
{
    public static class Paused
    {
        private static bool Transition = true;
        private static int transitiontimer = 0;
        private const int transitiontimermax = 10;
        /// <summary>
        /// Opacity of the black fill drawn over the scene, in the 0 to 255 range.
        /// </summary>
        private static int backgroundalpha = 0;
        static CinematicBars Bars = new CinematicBars();
        /// <summary>
        /// Resting positions put Back left of centre, Restart at the centre and Resume right of
        /// centre, 128 pixels apart. The transition positions below lie just past the right, bottom
        /// and left edges.
        /// </summary>
        static Vector2 ResumeButtonPosition = new Vector2(Camera.ScreenCenter.X + 128, Camera.ScreenCenter.Y);
        static Vector2 RestartButtonPosition = Camera.ScreenCenter;
        static Vector2 BackToMenuButtonPosition = new Vector2(Camera.ScreenCenter.X - 128, Camera.ScreenCenter.Y);
        static Vector2 ResumeButtonTransitionPosition = new Vector2(Camera.ScreenWidth +  64, Camera.ScreenCenter.Y);
        static Vector2 RestartButtonTransitionPosition = new Vector2(Camera.ScreenCenter.X, Camera.ScreenHeight +  64);
        static Vector2 BackToMenuButtonTransitionPosition = new Vector2(-64, Camera.ScreenCenter.Y);
        static string titletext = "Paused";
        /// <summary>
        /// Bars is declared above, so MaxBarHeight is ready here. While Transition is true, Update
        /// recomputes this position every tick.
        /// </summary>
        static Vector2 titleposition = new Vector2(Camera.ScreenCenter.X - Bars.MaxBarHeight);
        private static MenuButtonManager menu;
        private const string ResumeButton = "resume";
        private const string RestartButton = "restart";
        private const string BackToMenuButton = "back";
        private static GameState newgamestate;
        
        public static void Init()
        {
            // The options menu is re-initialised on every pause, together with this screen.
            OptionsMenu.Init();
            menu = new MenuButtonManager();
            menu.AddButton(new MenuButton(new Sprite(ResumeButtonTransitionPosition, "Graphics/icons_gamescreens", new Vector2(64,64), new Rectangle(512, 0, 128, 128))), ResumeButton);
            menu.AddButton(new MenuButton(new Sprite(RestartButtonTransitionPosition, "Graphics/icons_gamescreens",  new Vector2(64,64), new Rectangle(128, 0, 128, 128))), RestartButton);
            menu.AddButton(new MenuButton(new Sprite(BackToMenuButtonTransitionPosition, "Graphics/icons_gamescreens",  new Vector2(64,64), new Rectangle(384, 0, 128, 128))), BackToMenuButton);
            Transition = true;
            Bars.BarHeight = 0;
            // Paused means no choice is pending. Update only copies this value into gs when an
            // exit finishes.
            newgamestate = GameState.Paused;
        }

        private static void End()
        {
            Bars.BarHeight = 0;
            titleposition = new Vector2(Camera.ScreenCenter.X, -Bars.MaxBarHeight);
        }

        private static void HandleTouchInput()
        {
            foreach (GestureSample sample in TouchHandler.GestureList)
            {
                switch(sample.GestureType) 
                {
                    default:
                        break;
                    case GestureType.Tap:
                        menu.CheckButtonPress(new Microsoft.Xna.Framework.Point((int)sample.Position.X, (int)sample.Position.Y));
                        break;
                }
            }
        }
        
        public static void Update(ref GameState gs)
        {
            // The options menu gets gs by reference first, so it can change the game state before
            // this screen's own handling runs.
            OptionsMenu.Update(ref gs);
            
            Bars.Update();
            switch (menu.Update())
            {
                // Each choice closes the options menu immediately, before the exit animation
                // starts.
                case ResumeButton:

                    newgamestate = GameState.ResumeGamePlay;
                    Transition = false;
                    OptionsMenu.End();
                    break;
                case RestartButton:
                    newgamestate = GameState.InGame;
                    Transition = false;
                    OptionsMenu.End();
                    break;
                case BackToMenuButton:
                    newgamestate = GameState.LevelSelect;
                    Transition = false;
                    OptionsMenu.End();
                    break;
            }
            // While credits or a score reset are showing, the Back button, taps and both slide
            // animations are skipped, so the overlay stays frozen in place.
            if (!OptionsMenu.IsCreditsDisplayed && !OptionsMenu.ResettingScores)
            {
                // The hardware Back button goes straight to level select without the exit
                // animation and rebuilds the menu with its buttons off-screen.
                if(GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                {
                    gs = GameState.LevelSelect;
                    AudioHandler.PlaySoundEffect("Sounds/backbutton");
                    Init();
                }

                HandleTouchInput();
                if (Transition)
                {

                    Bars.FadeIn = true;
                    titleposition = new Vector2(Camera.ScreenCenter.X,  Bars.MaxBarHeight * 0.5f - (Bars.MaxBarHeight - Bars.BarHeight));
                    menu.GetButton(ResumeButton).Position = Vector2.Lerp(menu.GetButton(ResumeButton).Position, ResumeButtonPosition, 0.5f);
                    menu.GetButton(RestartButton).Position = Vector2.Lerp(menu.GetButton(RestartButton).Position, RestartButtonPosition, 0.5f);
                    menu.GetButton(BackToMenuButton).Position = Vector2.Lerp(menu.GetButton(BackToMenuButton).Position, BackToMenuButtonPosition, 0.5f);
                    // The dimming eases toward 128 by 30% of the gap per tick, truncated to int:
                    // 0, 38, 65, 83, 96 and so on. Truncation makes it settle at 125, where 30% of
                    // the remaining gap is under 1.
                    backgroundalpha = (int)(MathHelper.Lerp(backgroundalpha, 128, 0.3f));
                }
                if (!Transition)
                {
                    // Ten counting calls run, then the switch happens on the eleventh.
                    if (transitiontimer < transitiontimermax)
                    {
                        transitiontimer++;
                    }
                    else
                    {
                        Transition = true;
                        transitiontimer = 0;
                        gs = newgamestate;
                        // Resetting to Paused means the next pause starts with no pending choice.
                        // It also makes the check below take the fade-out branch on this final
                        // call.
                        newgamestate = GameState.Paused;
                        End();
                    }
                    // Resume and Back to menu fade the bars out with the title following them.
                    // Restart leaves the bars and only slides the title upward.
                    if (newgamestate != GameState.InGame)
                    {
                        Bars.FadeIn = false;
                        titleposition = new Vector2(Camera.ScreenCenter.X,  Bars.MaxBarHeight * 0.5f - (Bars.MaxBarHeight - Bars.BarHeight));
                    }
                    else
                    {
                        titleposition.Y = MathHelper.Lerp(titleposition.Y, -Bars.MaxBarHeight * 0.5f, 0.5f);
                    }
                    menu.GetButton(ResumeButton).Position = Vector2.Lerp(menu.GetButton(ResumeButton).Position, ResumeButtonTransitionPosition, 0.5f);
                    menu.GetButton(RestartButton).Position = Vector2.Lerp(menu.GetButton(RestartButton).Position, RestartButtonTransitionPosition, 0.5f);
                    menu.GetButton(BackToMenuButton).Position = Vector2.Lerp(menu.GetButton(BackToMenuButton).Position, BackToMenuButtonTransitionPosition, 0.5f);
                    // Fading out keeps 70% of the alpha each tick, truncated. From 125 it goes 87,
                    // 60, 42 and so on, reaching 0 after twelve ticks.
                    backgroundalpha = (int)(MathHelper.Lerp(backgroundalpha, 0, 0.3f));
                }
            }
        }
        
        public static void Draw(SpriteBatch spritebatch)
        {
            // A white tint with non-premultiplied alpha draws the black fill at backgroundalpha
            // opacity, which dims the gameplay beneath.
            spritebatch.Draw(ContentHandler.GetTexture2D("blackfill"), Camera.ScreenRectangle, Color.FromNonPremultiplied(255, 255, 255, backgroundalpha));
            Bars.Draw(spritebatch);

            Vector2 textorigin = ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet").MeasureString(titletext);

            spritebatch.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), titletext, titleposition, Color.White, 0, textorigin * 0.5f, 1.0f, SpriteEffects.None, 1);


            menu.Draw(spritebatch);
        }
    }
}
