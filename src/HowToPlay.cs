/*
 * Shows a tutorial overlay over a level while the in-game sub-state is HowToPlay. The overlay
 * grows and fades in, then shrinks and fades out once the ok button is tapped or Back is pressed.
 * When the fade-out nearly reaches its end scale, Update sets the sub-state to GamePlay. Init
 * builds the menu, and Begin resets the scale, alpha and exit flag before Update animates them
 * each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
    public static class HowToPlay
    {
        private static Sprite howtoplaysprite = null;
        private const string okbutton = "ok";
        private static MenuButtonManager menu;

        public static void Init()
        {
            // The sprite is created only once and reused across levels, while the button menu is
            // rebuilt on each Init.
            if (howtoplaysprite == null)
            {
                howtoplaysprite = new Sprite(Camera.ScreenCenter, "Graphics/Tutorial/howtoplay");
            }
            menu = new MenuButtonManager();
            menu.AddButton(new MenuButton(new Sprite(new Vector2(600, 425), "Graphics/icons_gamescreens", new Vector2(64), new Rectangle(512, 0, 128, 128))), okbutton);
        }

        public static void Begin()
        {
            howtoplaysprite.Strech(0.8f);
            howtoplaysprite.Color = Color.FromNonPremultiplied(255, 255, 255, 0);
            menu.GetButton(okbutton).Sprite.Color = howtoplaysprite.Color;
            exit = false;
        }

        /// <summary>
        /// Set by the ok button or the Back button, and cleared only by Begin.
        /// </summary>
        private static bool exit = false;

        private static void HandleTouchInput()
        {
            foreach (GestureSample gestureSample in TouchHandler.GestureList)
            {
                switch (gestureSample.GestureType)
                {
                    case GestureType.Tap:
                        menu.CheckButtonPress(new Point((int)gestureSample.Position.X, (int)gestureSample.Position.Y));
                        break;
                }
            }

            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                exit = true;
            }
        }

        public static void Update(ref InGameState ingamestate)
        {
            string answer = menu.Update();

            if (answer == okbutton)
            {
                exit = true;
            }

            HandleTouchInput();
            if (exit)
            {
                // Each frame the scale moves 30% of the way toward 0.8 and the alpha 40% of the
                // way toward 0. Starting from 1.0, the 0.2 gap shrinks by a factor of 0.7 per
                // frame and falls below 0.01 on the ninth frame.
                howtoplaysprite.Strech(MathHelper.Lerp(howtoplaysprite.Scale.X, 0.8f, 0.3f));
                howtoplaysprite.Color = Color.FromNonPremultiplied(255, 255, 255, (int)MathHelper.Lerp(howtoplaysprite.Color.A, 0, 0.4f));
                if (howtoplaysprite.Scale.X < 0.81) //if close to end , end. It won't be 100% so this is neccesary (it tended towards 0.80000023 etc.)
                {
                    ingamestate = InGameState.GamePlay;
                }
                
            }
            else
            {
                howtoplaysprite.Strech(MathHelper.Lerp(howtoplaysprite.Scale.X, 1f, 0.3f));
                // Ceiling is needed so the alpha can reach 255. Truncating would stall it: from
                // 253 the lerp gives 253.6, which truncates back to 253 forever.
                howtoplaysprite.Color = Color.FromNonPremultiplied(255, 255, 255, (int)System.Math.Ceiling(MathHelper.Lerp(howtoplaysprite.Color.A, 255, 0.3f)));
            }
            // The ok button shares the overlay's alpha, so the two fade together.
            menu.GetButton(okbutton).Sprite.Color = howtoplaysprite.Color;
        }
        public static void Draw(SpriteBatch spritebatch)
        {
            // The black backdrop uses half the overlay's alpha, so it dims the level behind in
            // step with the fade.
            spritebatch.Draw(ContentHandler.GetTexture2D("blackfill"), Camera.ScreenRectangle, Color.FromNonPremultiplied(255, 255, 255, howtoplaysprite.Color.A / 2));
            howtoplaysprite.Draw(spritebatch); 
            menu.Draw(spritebatch);
        }
    }
}
