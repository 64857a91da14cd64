/*
 * Runs the level-failed overlay as a static state machine: Init once, then Update and Draw every
 * frame. While Transition is true, the cinematic bars fade in, the title follows the top bar down,
 * and the Back and Restart buttons slide in from the screen edges. A button press clears
 * Transition and starts the exit, which slides the buttons back out. Ten ticks later the exit
 * writes the chosen states into the caller's ref parameters and resets the screen through End.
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
    public static class LevelFailed
    {
        private static bool Transition = true;
        private static int transitiontimer = 0;
        private const int transitiontimermax = 10;
        static CinematicBars Bars = new CinematicBars();
        static string titletext = "Level failed!";
        /// <summary>
        /// Bars is declared first so its MaxBarHeight is available here, because static fields
        /// initialise in textual order. The title starts hidden above the screen.
        /// </summary>
        static Vector2 titleposition = new Vector2(Camera.ScreenCenter.X, -Bars.MaxBarHeight);

        private static MenuButtonManager menu;
        private const string BackButton = "back";
        private const string RestartButton = "restart";

        private static GameState newgamestate;
        /// <summary>
        /// Keeps its last value between visits. The Back path never sets it, yet it is still copied
        /// into igs when the exit finishes.
        /// </summary>
        private static InGameState newigs;
        
        public static void Init()
        {
            menu = new MenuButtonManager();
            // Both buttons start just outside the left and right edges, and Update slides them
            // inward.
            menu.AddButton(new MenuButton(new Sprite(new Vector2(-64, Camera.ScreenHeight - 64), "Graphics/icons_gamescreens", new Vector2(64,64), new Rectangle(384, 0, 128, 128))), BackButton);
            menu.AddButton(new MenuButton(new Sprite(new Vector2(Camera.ScreenWidth + 64, Camera.ScreenHeight - 64), "Graphics/icons_gamescreens", new Vector2(64,64), new Rectangle(128, 0, 128, 128))), RestartButton);
            Transition = true;
            Bars.BarHeight = 0;
            newgamestate = GameState.InGame;
        }

        private static void End()
        {
            Bars.BarHeight = 0;
            titleposition = new Vector2(Camera.ScreenCenter.X, -Bars.MaxBarHeight);
            AudioHandler.StopSoundEffectInstance("Sounds/player_blackhole");
            AudioHandler.StopSoundEffectInstance("Sounds/player_burn");
        }
        
        public static void Update(ref GameState gamestate, ref InGameState igs)
        {
            Bars.Update();
            // Returns the name of a pressed button, if any. A press only records the pending
            // states; the actual switch waits until the exit animation ends.
            switch (menu.Update())
            {
                case RestartButton:
                    newgamestate = GameState.InGame;
                    newigs = InGameState.GameStart;
                    Transition = false;
                    break;
                case BackButton:
                    newgamestate = GameState.LevelSelect;
                    Transition = false;
                    break;
            }
            // Taps reach the menu after menu.Update has already run in this call.
            HandleTouchInput();

            // The hardware Back button switches to level select at once, skipping the exit
            // animation, and Init puts the buttons back off-screen.
            if(GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                gamestate = GameState.LevelSelect;
                AudioHandler.PlaySoundEffect("Sounds/backbutton");
                Init();
            }
            if (Transition)
            {
                Bars.FadeIn = true;
                // The title tracks the bar. With BarHeight equal to MaxBarHeight, Y is
                // MaxBarHeight / 2, inside the top bar; with BarHeight 0, Y is -MaxBarHeight / 2,
                // above the screen.
                titleposition = new Vector2(Camera.ScreenCenter.X,  Bars.MaxBarHeight * 0.5f - (Bars.MaxBarHeight - Bars.BarHeight));
                // Lerp by 0.5 halves the remaining distance each tick, so a button 200 pixels away
                // is 100 away after one tick and 25 after three.
                menu.GetButton(BackButton).Position =  Vector2.Lerp(menu.GetButton(BackButton).Position, new Vector2(Camera.ScreenCenter.X - 128, Camera.ScreenHeight - 64), 0.5f);
                menu.GetButton(RestartButton).Position =  Vector2.Lerp(menu.GetButton(RestartButton).Position, new Vector2(Camera.ScreenCenter.X + 128, Camera.ScreenHeight - 64), 0.5f);
            }
            if (!Transition)
            {
                 // The counter climbs from 0 to 10 over ten calls, and the eleventh call performs
                 // the switch, so the exit lasts eleven Update calls.
                 if (transitiontimer < transitiontimermax)
                {
                    transitiontimer++;
                }
                else
                {
                    Transition = true;
                    transitiontimer = 0;
                    gamestate = newgamestate;
                    igs = newigs;
                    End();
                }
                 
                 // Leaving for level select fades the bars out with the title following them.
                 // Restarting keeps the bars and only slides the title up toward -MaxBarHeight /
                 // 2.
                 if(newgamestate != GameState.InGame)
                 {
                    Bars.FadeIn = false;
                    titleposition = new Vector2(Camera.ScreenCenter.X,  Bars.MaxBarHeight * 0.5f - (Bars.MaxBarHeight - Bars.BarHeight));
                 }
                else
                {
                    titleposition.Y =  MathHelper.Lerp(titleposition.Y, -Bars.MaxBarHeight * 0.5f, 0.5f);
                }
                 menu.GetButton(BackButton).Position =  Vector2.Lerp(menu.GetButton(BackButton).Position,  new Vector2(-64, Camera.ScreenHeight - 64), 0.5f);
                 menu.GetButton(RestartButton).Position =  Vector2.Lerp(menu.GetButton(RestartButton).Position, new Vector2(Camera.ScreenWidth + 64, Camera.ScreenHeight - 64), 0.5f);
                 
            }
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
        
        public static void Draw(SpriteBatch sb)
        {
            Bars.Draw(sb);
            // Using half the measured text size as the origin centres the title on titleposition.
            Vector2 textorigin = ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet").MeasureString(titletext);
            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), titletext, titleposition, Color.White, 0, textorigin * 0.5f, 1.0f, SpriteEffects.None, 1);
            menu.Draw(sb);
        }
    }
}
