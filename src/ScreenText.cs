/*
 * A single pooled floating text that rises, shrinks to its target size and fades out over 30
 * updates. Activate sets every field and measures the text to get a centred origin. Update returns
 * true exactly once, on the call after lifetime reaches zero, which is also when the text marks
 * itself inactive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
    /// <summary>
    /// Used by Screen Text Manager for small texts that pops up on screen. Scoregain i.e.
    /// </summary>
    public class ScreenText
    {
        private const string font = "Graphics/Fonts/fontsheet_slim";
        private const int maxlifetime = 30;

        private Vector2 position;
        private int lifetime;
        private string text;
        private Vector2 textorigin;
        private Color color;
        private float size,currentsize;

        private bool active;
        public bool IsActive
        {
            get { return active; }
        }

        public ScreenText()
        {
            active = false;
        }

        public void Activate(Vector2 Position, string Text,Color Color, float Size)
        {
            active = true;
            position = Position;
            text = Text;
            textorigin = ContentHandler.GetSpriteFont(font).MeasureString(text) * 0.5f;
            lifetime = maxlifetime;
            color = Color;
            size = Size;
            // Starts one unit larger than requested; Update then eases it down by 10% of the gap
            // on each call.
            currentsize = size + 1;
        }

        public bool Update()
        {
            if (lifetime > 0)
            {
                lifetime--;
                // Rise speed shrinks with lifetime: the first update moves up 29/30 * 5 ≈ 4.8
                // pixels and the last moves 0.
                position.Y -= lifetime / (float)maxlifetime * 5;
                currentsize = MathHelper.Lerp(currentsize, size,0.1f);
            }
            else
            {
                active = false;
                return true;
            }
            return false;
        }

        public void Draw(SpriteBatch spritebatch)
        {
            // Alpha falls with lifetime, e.g. 15 updates left gives 127. A white copy offset by
            // 4,4 is drawn under the coloured text.
            spritebatch.DrawString(ContentHandler.GetSpriteFont(font), text, position + new Vector2(4, 4), Color.FromNonPremultiplied(255, 255, 255, (int)(lifetime / (float)maxlifetime * 255)), 0, textorigin,currentsize, SpriteEffects.None, 0f);
            spritebatch.DrawString(ContentHandler.GetSpriteFont(font),text, position, Color.FromNonPremultiplied(color.R, color.G, color.B, (int)((lifetime) / (float)maxlifetime * 255)), 0, textorigin, currentsize, SpriteEffects.None, 0.00001f);
        }
    }
}
