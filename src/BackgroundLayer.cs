/*
 * Draws one texture as a parallax layer that fills the camera view at any scroll position. Update
 * takes the view rectangle from Camera, scrolls the tile at 1/speed of the camera, wraps it into
 * one view-sized step, and places four copies, offset by a view width and height, in world space.
 * With fading on, the layer's alpha follows the camera zoom. Draw then draws all four copies at a
 * layer depth near the back.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
    public class BackgroundLayer
    {
        /// <summary>
        /// Zoom level below which a faded layer is fully transparent.
        /// </summary>
        const float fadelimit = 0.25f;

        string texture;
        Rectangle? cliprectangle = null;
        Rectangle ViewRectangle;

        Rectangle BackgroundRect;
        /// <summary>
        /// Base tile plus copies shifted in X, in Y and in both, enough to cover a view that
        /// straddles the tile edges.
        /// </summary>
        Rectangle[] backgroundRects = new Rectangle[4];

        float speed;
        Color color;
        bool faded;

        public BackgroundLayer(string Texture, Rectangle? ClipRect, float Speed, bool Faded)
        {
            texture = Texture;

            speed = Speed;

            color = Color.White;
            faded = Faded;
            if (ClipRect != null)
                cliprectangle = ClipRect;

            // Positions the tiles at once, so a layer can be drawn before its first Update; Camera
            // must already have a view rectangle.
            Update();
        }

        public void Update()
        {

            ViewRectangle = Camera.Viewrectangle;

            BackgroundRect.Width = ViewRectangle.Width;
            BackgroundRect.Height = ViewRectangle.Height;
            // Dividing by speed gives the parallax: with speed 2 the layer moves half as far as
            // the camera.
            BackgroundRect.Location = new Point((int)(-ViewRectangle.X / speed), (int)(-ViewRectangle.Y / speed));


            // Integer division wraps the offset into the range between minus and plus one view
            // width. Example: width 800, view X 2000, speed 2 gives X = -1000, then -1000 / 800 =
            // -1, so X becomes -1000 + 800 = -200.
            BackgroundRect.X -= ViewRectangle.Width * (BackgroundRect.X / ViewRectangle.Width);
            BackgroundRect.Y -= ViewRectangle.Height * (BackgroundRect.Y / ViewRectangle.Height);


            // The neighbour tile goes on the side that the wrapped tile leaves uncovered: X = -200
            // puts the neighbour at +600.
            int OffsetX = (BackgroundRect.X < 0 ? ViewRectangle.Width : -ViewRectangle.Width);
            int OffsetY = (BackgroundRect.Y < 0 ? ViewRectangle.Height : -ViewRectangle.Height);

            // Converts from view-relative to world coordinates so the tiles line up with the
            // camera's transform.
            BackgroundRect.X += ViewRectangle.X;
            BackgroundRect.Y += ViewRectangle.Y;
            for (int i = 0; i < backgroundRects.Length; i++)
            {
                backgroundRects[i] = BackgroundRect;
            }
            backgroundRects[1].X += OffsetX;
            backgroundRects[2].Y += OffsetY;
            backgroundRects[3].X += OffsetX;
            backgroundRects[3].Y += OffsetY;

            if (faded)
            {
                float ZoomLevel = Camera.ZoomLevel;
                // Alpha rises from 0 at zoom 0.25 to full at 0.35. Example: zoom 0.3 gives (0.05 *
                // 2550) = 127.5, drawn as 127.
                float fade = MathHelper.Clamp(ZoomLevel < fadelimit ? 0f : (ZoomLevel - fadelimit) * 2550, 0, 255);
                color = Color.FromNonPremultiplied(255, 255, 255, (int)fade);
            }
        }
        public void Draw(SpriteBatch spritebatch, float depth)
        {
            for (int i = 0; i < backgroundRects.Length; i++)
            {
                // Layer depth is 0.98 plus depth/1000, so depths 0 to 20 stay within 0.98 to 1.0,
                // behind most sprites; the texture is looked up by name on every draw.
                spritebatch.Draw(ContentHandler.GetTexture2D(texture), backgroundRects[i], cliprectangle, color, 0f, Vector2.Zero, SpriteEffects.None, 0.98f + depth / 1000f);
            }
        }
    }
}
