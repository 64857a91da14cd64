/*
 * Full-screen fire or ice tint driven by the ratio currenttemp/maxtemp. Init builds the one shared
 * Sprite and must run before any other call. Each frame a transition method maps the ratio onto
 * the sprite's clip rectangle (ice below the middle, fire above) and a stretch factor, and Draw
 * tints the sprite with the stored Alpha. The stretch is largest, 2.5, around the middle and falls
 * toward 1 at either extreme, which pulls the overlay inward. FadeOut eases back toward that
 * neutral state.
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
    public static class HeatOverlay
    {
        #region public members

        public static void Init()
        {
            if (Overlay == null)
            {
                Overlay = new Sprite(Camera.ScreenCenter, "Graphics/temperature_overlay", Camera.ScreenCenter, FireRect);
                Overlay.Strech(2.5f);
            }
        }

        public static void Reset()
        {
            Alpha = 0;
            Zoom = 2.5f;
        }

        public static void SteppedTransition(float currenttemp, float maxtemp)
        {
            CurrTemp = currenttemp;
            CurrPercentage = currenttemp / maxtemp;
            // This truncates to tenths: 0.37 gives 3 and 0.999 gives 9. Ratios of 1.0 or more, or
            // of -0.1 or less, give buckets with no case in the switch below, so Zoom is left
            // unchanged.
            CurrIntPercentage = (int)((currenttemp / maxtemp) * 10f);

            if (CurrIntPercentage > 5)
            {
                Overlay.ClipRect = FireRect;
                // Each call moves Alpha 10% of the remaining distance, so starting from 0 it
                // reaches about 166 after 10 calls, because 1 − 0.9^10 ≈ 0.65.
                Alpha = MathHelper.Lerp(Alpha, 255, CreepSpeed);
            }
            else if (CurrIntPercentage < 4)
            {
                Overlay.ClipRect = IceRect;
                Alpha = MathHelper.Lerp(Alpha, 255, CreepSpeed);
            }
            else
            {
                // Buckets 4 and 5 are the neutral band. Here the tint fades out while the clip
                // rectangle keeps its last choice.
                Alpha = MathHelper.Lerp(Alpha, 0, CreepSpeed);
            }

            switch (CurrIntPercentage)
            {
                case 0: Zoom = MathHelper.Lerp(Zoom, 1f, CreepSpeed); break;
                case 1: Zoom = MathHelper.Lerp(Zoom, 1.3f, CreepSpeed); break;
                case 2: Zoom = MathHelper.Lerp(Zoom, 1.5f, CreepSpeed); break;
                case 3: Zoom = MathHelper.Lerp(Zoom, 1.75f, CreepSpeed); break;
                case 4: Zoom = MathHelper.Lerp(Zoom, 2.5f, CreepSpeed); break;
                case 5: Zoom = MathHelper.Lerp(Zoom, 2.5f, CreepSpeed); break;
                case 6: Zoom = MathHelper.Lerp(Zoom, 1.75f, CreepSpeed); break;
                case 7: Zoom = MathHelper.Lerp(Zoom, 1.5f, CreepSpeed); break;
                case 8: Zoom = MathHelper.Lerp(Zoom, 1.3f, CreepSpeed); break;
                case 9: Zoom = MathHelper.Lerp(Zoom, 1f, CreepSpeed); break;
            }

            // Zoom targets mirror around the middle. For example, bucket 7 eases toward 1.5 just
            // as bucket 2 does.
            Overlay.Strech(Zoom);
        }

        public static void SmoothTransition(float currenttemp, float maxtemp)
        {
            CurrTemp = currenttemp;
            CurrPercentage = currenttemp / maxtemp;
            // This rounds and only stores the result. The branch below uses the exact ratio, and
            // Alpha is not touched, so the tint shows only as strongly as an earlier call left it.
            CurrIntPercentage = (int)Math.Round((currenttemp / maxtemp) * 10, 0);

            if (CurrPercentage < .5f)
            {
                Overlay.ClipRect = IceRect;
                // Zoom follows the ratio directly, with no easing. A ratio of 0.25 gives Lerp(1,
                // 2.5, 0.5) = 1.75, and 0.5 gives 2.5.
                Zoom = MathHelper.Lerp(1, 2.5f, CurrPercentage * 2);
            }
            else
            {
                Overlay.ClipRect = FireRect;
                // This mirrors the ice side. A ratio of 0.75 gives 1 − 0.5 = 0.5, so Zoom is 1.75,
                // and 1.0 gives 1.
                Zoom = MathHelper.Lerp(1, 2.5f, 1 - (CurrPercentage - .5f) * 2);
            }

            Overlay.Strech(Zoom);
        }

        public static void FadeOut()
        {
            Zoom = MathHelper.Lerp(Zoom, 2.5f, CreepSpeed);
            // Only the stored Zoom changes here. The sprite is stretched again on the next
            // transition call.
            Alpha = MathHelper.Lerp(Alpha, 0, CreepSpeed);
        }

        public static void Draw(SpriteBatch spritebatch)
        {
            // Alpha is a float eased toward 0 or 255, and it is truncated here.
            Overlay.Draw(spritebatch, Color.FromNonPremultiplied(255, 255, 255, (int)Alpha));
        }

        #endregion

        #region private members

        /// <summary>
        /// Ice is the lower 800×480 half of the sheet, and fire is the upper half.
        /// </summary>
        private static Rectangle IceRect = new Rectangle(0, 480, 800, 480);
        private static Rectangle FireRect = new Rectangle(0, 0, 800, 480);
        private const float CreepSpeed = .1f;
        private static Sprite Overlay;
        private static float Zoom = 1f;
        private static float Alpha = 0f;

        private static float CurrTemp = 0;
        private static float CurrPercentage = 0;
        private static int CurrIntPercentage = 0;

        #endregion
    }
}
