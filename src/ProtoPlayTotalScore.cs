/*
 * Shows the end-of-trial screen and returns to level select on the Back button or, after a short
 * delay, on a tap. Init must run before the screen is shown, since it resets the delay and reads
 * the total score from LevelSelect. Update counts its own calls to set the delay, and the caller's
 * game state is changed through the ref parameter. Draw paints the background and the thank-you
 * text.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;


namespace Starcrossed
{
    public static class ProtoPlayTotalScore
    {
        private const string backgroundtexture = "Graphics/protoplay_gamefinished";

        /// <summary>
        /// Counts Update calls since Init, so the delay is measured in frames, not time.
        /// </summary>
        private static int delay = 0;

        private const string basicfont = "Graphics/Fonts/fontsheet";
        private const string bigfont = "Graphics/Fonts/fontsheet_bignumbers";

        #region Thank You
        private const string thankyoutext = "THANK YOU FOR\nPLAYING THE TRIAL!\n\nCOME BACK FOR THE\nFULL EXPERIENCE\nIN DECEMBER!";
        /// <summary>
        /// Shadow positions sit 4 px right and down from the text, so drawing shadow then text
        /// gives a drop shadow.
        /// </summary>
        private static Vector2 thankyoushadowpos = new Vector2(54,54);
        private static Vector2 thankyoupos = new Vector2(50,50);
        
        private const string totalscoretext = "YOUR TOTAL SCORE IS...";
        private static Vector2 totalscoreshadowpos = new Vector2(5400,94);
        private static Vector2 totalscorepos = new Vector2(5000,90);

        private static string numerictotal = "";
        private static Vector2 numerictotalshadowpos = new Vector2(5400, 154);
        private static Vector2 numerictotalpos = new Vector2(5000, 150);
        #endregion


        public static void Init()
        {
            numerictotal = LevelSelect.GetTotalScore().ToString();
            delay = 0;
        }

        public static void Update(ref GameState gamestate)
        {
            // Back is checked on every frame with no delay, unlike taps.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                gamestate = GameState.LevelSelect;

            }

            delay += 1;

            // Taps are ignored for the first 30 Update calls after Init; on call 31 delay reaches
            // 31 and taps count.
            if (delay > 30)
            {
                if (HandleTouchInput())
                {
                    gamestate = GameState.LevelSelect;
                }
            }

        }

        private static bool HandleTouchInput()
        {
            {
                // Returns on the first Tap in this frame's gesture list; other gesture types are
                // skipped, and an empty list gives false.
                foreach (GestureSample SingleTouch in TouchHandler.GestureList)
                {
                    switch (SingleTouch.GestureType)
                    {
                        case GestureType.Tap:
                            return true;
                    }
                }
                return false;
            }

        }

        public static void Draw(SpriteBatch spritebatch)
        {
            spritebatch.Draw(ContentHandler.GetTexture2D(backgroundtexture), Vector2.Zero, Color.White);

            #region drawsthankyou
            // Black copy first, then white on top, so the offset black shows as a shadow.
            spritebatch.DrawString(ContentHandler.GetSpriteFont(basicfont), thankyoutext, thankyoushadowpos, Color.Black);
            spritebatch.DrawString(ContentHandler.GetSpriteFont(basicfont), thankyoutext, thankyoupos, Color.White);
            #endregion
        }
    }
}
