/*
 * Star in the level. Each instance draws a large background glow, a smaller heat glow, and an orb
 * with two ray layers that turn in opposite directions, and it registers a light when created.
 * Animate moves one angle and ray pulse shared by every sun. ResetDrawOrder must run each frame
 * before the suns are drawn, because Draw raises a shared depth offset after each sun so that
 * successive suns' glows get distinct layer depths.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Starcrossed
{
    public class Sun
    {
        public Sun(Vector2 Position, float Size)
        {
            position = Position;
            size = Size;
            // The constructor keeps the LightReference returned by LightManager, so
            // LightManager.Initialize must have run. Nothing in this class moves or removes the
            // light.
            light = LightManager.AddLight(new Light(position, Color.FromNonPremultiplied(255, 228, 73, 255), size * 2, 0.85f));
        }

        public static void Animate()
        {
            angle += 0.005f;
            angle = angle > MathHelper.TwoPi ? angle - MathHelper.TwoPi : angle;

            // The ray pulse lies between -250 and 250. Wrapping at 2π leaves sin(20·angle)
            // unchanged, so it does not jump; one pulse lasts about 63 calls.
            rayscale = (float)Math.Sin(angle * 20) * 250;
        }

        public static void ResetDrawOrder()
        {
            layerdepth = 0f;
        }

        public void Draw(SpriteBatch spritebatch)
        {
            if (Camera.IsVisible(position, size))
            {
                // The 512 px frame with origin 256 scaled by size/256 spans 2·size, so size is the
                // glow's radius and the culling radius.
                spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/ingame_background_sheet"), position, normalgradientRect, Color.White, 0, new Vector2(256, 256), size / 256, SpriteEffects.None, 0.99f + layerdepth);
            }
            if (Camera.IsVisible(position, size * 0.5f))
            {
                // Same scale as the outer glow, but culled with half the radius.
                spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/ingame_background_sheet"), position, heatgradientRect, Color.White, 0, new Vector2(256, 256), size / 256, SpriteEffects.None, 0.97f + layerdepth);
            }

            // The culling radius size/20·2 matches the ray layers at zero pulse: 512 px scaled by
            // size/128/20 spans 4·size/20.
            if (Camera.IsVisible(position, size / sunOrbSizeDivide * 2))
            {
                spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/sun_sheet"), position, sundecRect, Color.White, angle, new Vector2(256, 256), (size + rayscale) / 128f / sunOrbSizeDivide, SpriteEffects.None, 0.022f);
                spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/sun_sheet"), position, sunrayRect, Color.White, -angle, new Vector2(256, 256), (size + rayscale) / 128f / sunOrbSizeDivide, SpriteEffects.None, 0.021f);
                // The orb radius is size/20, the OrbSize value. For example, size 1000 gives an
                // orb of radius 50 and rays of radius 100 ± 25 with the pulse.
                spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/sun_sheet"), position, sunorbRect, Color.White, 0, new Vector2(128, 128), size / 128f / sunOrbSizeDivide, SpriteEffects.None, 0.02f);
            }
            // The offset is raised even when nothing was drawn, so it counts suns. For example,
            // the third sun of a frame draws its outer glow at depth 0.9902.
            layerdepth += 0.0001f;
        }

        #region get/set

        public Vector2 Position
        {
            get { return position; }
        }

        public float Size
        {
            get { return size; }
        }

        /// <summary>
        /// Radius of the drawn orb.
        /// </summary>
        public float OrbSize
        {
            get { return size/sunOrbSizeDivide; }
        }

        #endregion

        #region fields

        //graphic stuff
        private static float angle = 0;
        private static float rayscale = 0;
        private static float layerdepth = 0f;

        private Vector2 position;
        private float size;
        private LightReference light;
        const float sunOrbSizeDivide = 20;

        private static Rectangle normalgradientRect = new Rectangle(0, 963, 512, 512);
        private static Rectangle heatgradientRect = new Rectangle(512, 963, 512, 512);
        private static Rectangle sundecRect = new Rectangle(512, 0, 512, 512);
        private static Rectangle sunrayRect = new Rectangle(0, 0, 512, 512);
        private static Rectangle sunorbRect = new Rectangle(1024, 0, 256, 256);
        #endregion
    }
}
