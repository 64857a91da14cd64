/*
 * Spinning, pulsing score pickups. A static Animate call moves one shared angle and pulse for
 * every coin, so all coins turn and throb in step. Each instance stores only its position, score
 * and base size, and Draw picks the small or large frame from the score. Animate should run once
 * per frame before the coins are drawn.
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
    public class Coin
    {
        enum CoinType
        {
            Small,
            Large
        }

        public static void Animate()
        {
            coinangle += 0.025f;
            // Wrapping at 2π keeps the angle small, and sin(10·angle) is the same just before and
            // after the wrap, so the pulse does not jump.
            coinangle = coinangle > MathHelper.TwoPi ? coinangle - MathHelper.TwoPi : coinangle;

            // The pulse is in pixels between -3 and 3, and one full pulse takes 2π/10 ÷ 0.025 ≈ 25
            // calls.
            coinsize = (float)Math.Sin(coinangle * 10) * 3;
        }

        public Coin(Vector2 Position, int type)
        {
            position = Position;
            // Any type other than 0 gives a large coin. Size follows the score: 10 gives 35 and 30
            // gives 105.
            score = type == 0 ? 10 : 30;
            size = Score * sizemultiplier;
        }

        public void Draw(SpriteBatch spritebatch)
        {
            if (!Camera.IsVisible(position, size)) return; 

            if (score == 10)
            {
                // The 32 px frame with origin 16 scaled by size/16 spans 2·size, so size is the
                // drawn radius used in the visibility test. For example, 35/16 ≈ 2.19.
                spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/coinsheet"), position, smallcoinRect, Color.White, coinangle, new Vector2(16, 16), (size + coinsize) / 16f, SpriteEffects.None, 0.02f);
                return;
            }
            spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/coinsheet"), position, largecoinRect, Color.White, coinangle, new Vector2(32, 32), (size + coinsize) / 45f, SpriteEffects.None, 0.02f);
        }

        #region fields

        private int score;
        private float size;
        private Vector2 position;      
        private static float coinangle = 0;
        private static float coinsize = 0;
        private const float sizemultiplier = 3.5f;

        private static Rectangle smallcoinRect = new Rectangle(0, 0, 32, 32);
        private static Rectangle largecoinRect = new Rectangle(32, 0, 64, 64);

        #endregion
        #region get/set
        public float Size
        {
            get { return size; }
        }
        public Vector2 Position
        {
            get { return position; }
        }
        public int Score
        {
            get { return score; }
        }
        #endregion
    }
}
