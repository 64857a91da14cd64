/*
 * Models one asteroid-like body in the level: its position, collision size, gravity field radius
 * and pull strength, and how it is drawn. The constructor derives sizes from one scale value, and
 * SetClippingRect picks a sprite region by type and temperature. Timing state is static and shared
 * by every instance, so Animate and AnimateSheep run once per tick for all bodies, and ResetRandom
 * and ResetAnimation set that shared state back. Draw renders the field and body, and DrawTopLayer
 * renders the orbiting lambs around the home body.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Starcrossed
{
    public class Asteroid
    {
        //Stuff
        private const float gravityFieldMultiplier = 3.5f;
        private const float gravityStrength = 150f;
        private const float blackholepullStrength = 300f;
        private const float sizeMultiplier = 64f;
        private const int spritesize = 128;
        private const int largesize = 256;
        //Information
        private Vector2 position;
        private float scaleSize;
        private float size;
        private float drawScale;
        private float gravityFieldSize;
        private AsteroidType type;
        //Rendering
        private Rectangle clippingRect;
        private bool cold;
        /// <summary>
        /// Shared by every instance; it stays null until ResetRandom runs, so ResetRandom must be
        /// called before building any asteroid whose type picks a random sprite.
        /// </summary>
        private static Random spriterandom;
        public static void ResetRandom()
        {
            // A fixed seed makes the same sequence of constructions give the same sprite picks
            // each time.
            spriterandom = new Random(67);
        }
        private static Rectangle hotexplosiveRect = new Rectangle(256, 896, 128, 128);
        private static Rectangle hotexplosiveglowRect = new Rectangle(384, 896, 128, 128);
        private static Rectangle coldexplosiveRect = new Rectangle(0, 896, 128, 128);
        private static Rectangle coldexplosiveglowRect = new Rectangle(128, 896, 128, 128);
        private static Rectangle startRect = new Rectangle(768, 0, 256, 256);
        private static Rectangle homeRect = new Rectangle(512, 0, 256, 256);
        private static Rectangle safeRect = new Rectangle(256, 0, 128, 128);
        private static Rectangle blackholeRect = new Rectangle(768, 512, 256, 256);
        private static Rectangle gravityfieldRect = new Rectangle(512, 256, 256, 256);
        private static Rectangle safe_fieldRect = new Rectangle(768, 256, 256, 256);
        private static Rectangle safe_fieldeffectRect = new Rectangle(512, 512, 256, 256);
        private static Rectangle mudRect = new Rectangle(384, 0, 128, 128);
        /// <summary>
        /// Advanced by Animate and used as the rotation of gravity fields and black holes, the glow
        /// pulse of exploding asteroids, and the ripple phase of safe fields.
        /// </summary>
        private static float blackholeangle = 0f;
        private static float sheepangle = 0f;
        private static AnimationManager animations = new AnimationManager();
        private static float sheepmindistance = 114f;
        private static float sheepmaxdistance = 150f;
        private static float sheepdistance = sheepmindistance;
        private static Vector2 explodingshake = Vector2.Zero;
        public static void Animate()
        {
            blackholeangle += 0.1f;
            // Wraps once a full turn is passed, for example 6.3 becomes about 0.017.
            blackholeangle = blackholeangle > MathHelper.TwoPi ? blackholeangle-=MathHelper.TwoPi : blackholeangle;
            // Recomputed on every call, so all exploding asteroids jitter by the same offset in a
            // given frame.
            explodingshake = Utils.RandomDirection * Utils.RandomAngle;
        }
        public static void ResetAnimation()
        {
            // The sheep animation is registered only once, so later resets leave it in place and
            // only reset the angles and distance.
            if (animations.AnimationCount == 0)
            {
                animations.AddAnimation(new AnimationManager.Animation(new Rectangle(0, 0, 64, 64), 3, 5, true), "sheep");
                animations.StartAnimation("sheep");
            }
            blackholeangle = 0f;
            sheepdistance = sheepmindistance;
            sheepangle = Utils.RandomAngle;    
        }
        public static void AnimateSheep()
        {
            animations.Update();
            // Frame 1 pushes the lambs outward and frame 2 pulls them back. Starting at 114, one
            // frame-1 step gives 114 + 0.25 × 36 = 123.
            if (animations.CurrentFrame == 1)
                sheepdistance = MathHelper.Lerp(sheepdistance, sheepmaxdistance,0.25f);
            else if (animations.CurrentFrame == 2)
                sheepdistance = MathHelper.Lerp(sheepdistance, sheepmindistance,0.2f);
            sheepangle += 0.016f;
            sheepangle = sheepangle < 0 ? sheepangle + MathHelper.TwoPi : sheepangle;
        }
        public Asteroid(Vector2 Position, float Size, AsteroidType Type)
        {
            position = Position;
            scaleSize = Size;
            // World size is the scale times 64; for example, Size 1 gives size 64 and a gravity
            // field radius of 224.
            size = scaleSize * sizeMultiplier;
            drawScale = scaleSize;
            gravityFieldSize = size*gravityFieldMultiplier;
            type = Type;
            SetClippingRect();
        }
        public void SetTemperature(float temp)
        {
            // Only a value below 0.5 changes anything, and nothing sets cold back to false. The
            // re-pick also draws again from the shared random sequence.
            if (temp < 0.5f)
            {
                cold = true;
                SetClippingRect();
            }
        }
        private void SetClippingRect()
        {
            // Each case takes one of two 128-pixel rows, because Next excludes its upper bound.
            // The column shows the kind: x 0 for normal and cold, 128 for hot, and 256 for safe.
            // For example, BitCold gets y 256 or 384. BlackHole and Mud match no case, so they
            // keep the previous rectangle.
            switch (type)
            {
                case AsteroidType.Normal:
                    clippingRect = new Rectangle(0,spriterandom.Next(0,2)*spritesize,spritesize,spritesize);
                    break;
                case AsteroidType.BitCold:
                    clippingRect = new Rectangle(0,spriterandom.Next(2,4)*spritesize,spritesize,spritesize);
                    break;
                case AsteroidType.Cold:
                    clippingRect = new Rectangle(0, spriterandom.Next(4, 6) * spritesize, spritesize, spritesize);
                    break;
                case AsteroidType.BitHot:
                    clippingRect = new Rectangle(spritesize, spriterandom.Next(0, 2) * spritesize, spritesize, spritesize);
                    break;
                case AsteroidType.Hot:
                    clippingRect = new Rectangle(spritesize, spriterandom.Next(2, 4) * spritesize, spritesize, spritesize);
                    break;
                case AsteroidType.Home:
                    clippingRect = homeRect;
                    // Home and Start use a 256-pixel sprite. This enlarges drawScale on every
                    // call, so calling it again through the Type setter or SetTemperature scales
                    // the sprite up again.
                    drawScale*=1.1719f;
                    break;
                case AsteroidType.Exploding:
                    if (!cold)
                        clippingRect = hotexplosiveRect;
                    else clippingRect = coldexplosiveRect;
                    break;
                case AsteroidType.Safe:
                    clippingRect = new Rectangle(largesize, spriterandom.Next(0, 2) * spritesize, spritesize, spritesize);
                    break;
                case AsteroidType.Start:
                    clippingRect = startRect;
                    drawScale*=1.1719f;
                    break;
            }
        }
        public void Draw(SpriteBatch spritebatch)
        {
            // Culling uses the field size rather than the body size, so a field whose edge is
            // still on screen gets drawn.
            if (Camera.IsVisible(position,gravityFieldSize))
            {
                //Black hole has a seprate draw code separate from other asteroids
                if(type!=AsteroidType.BlackHole)
                {
                    if (type == AsteroidType.Exploding)
                    {
                        // Alpha follows the sine of the shared angle, so the glow fades in and out
                        // over each full turn.
                        spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/asteroids"), position+explodingshake, (!cold) ? hotexplosiveglowRect : coldexplosiveglowRect, Color.FromNonPremultiplied(255, 255, 255, (int)((Math.Sin(blackholeangle) + 1.0) * 128.0)), 0f, new Vector2(sizeMultiplier, sizeMultiplier), scaleSize, SpriteEffects.None, 0.1f);
                    }
                    if (type != AsteroidType.Safe)
                    {
                        // Origin 128 is the center of the 256-pixel field sprite. The scale of
                        // scaleSize × 1.75 gives a width of 448 × scaleSize, which equals twice
                        // gravityFieldSize.
                        spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/asteroids"), position, gravityfieldRect, Color.FromNonPremultiplied(255, 255, 255, 156), blackholeangle, new Vector2(spritesize, spritesize), scaleSize * gravityFieldMultiplier * 0.5f, SpriteEffects.None, 0.15f);
                    }
                    else
                    {
                        spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/asteroids"), position, safe_fieldRect, Color.White, blackholeangle, new Vector2(spritesize, spritesize), scaleSize * gravityFieldMultiplier * 0.5f, SpriteEffects.None, 0.13f);
                        // As the shared angle goes from 0 to a full turn, this ripple grows from
                        // nothing to the full field size while its alpha falls from 200 to 50.
                        spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/asteroids"), position, safe_fieldeffectRect, Color.FromNonPremultiplied(255, 255, 255, 200 - (int)((blackholeangle / MathHelper.TwoPi) * 150)), 0f, new Vector2(spritesize, spritesize), scaleSize * gravityFieldMultiplier * 0.5f * ((blackholeangle / MathHelper.TwoPi)), SpriteEffects.None, 0.14f);
                    }
                    // The origin is the center of the chosen clip, so both the 128-pixel and the
                    // 256-pixel sprites are centered on the position.
                    spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/asteroids"), type != AsteroidType.Exploding ? position : position + explodingshake, clippingRect, Color.White, 0f, new Vector2(clippingRect.Width*0.5f, clippingRect.Height*0.5f), drawScale, SpriteEffects.None, 0.11f);
                }
                else
                {
                    spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/asteroids"), position, blackholeRect, Color.White, blackholeangle, new Vector2(spritesize,spritesize), scaleSize * gravityFieldMultiplier * 0.5f, SpriteEffects.None, 0.12f);
                }
            }
        }
        public void DrawTopLayer(SpriteBatch spritebatch)
        {
            if (Camera.IsVisible(position, gravityFieldSize))
            {
                if (type == AsteroidType.Home)
                {
                    // The second lamb uses row 64 of the same frame and turns 1.1 times as fast,
                    // offset by pi. Setting the origin y to sheepdistance places the sprite that
                    // far from the position, so rotation makes it orbit.
                    spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/lamb_sheet"), position, new Rectangle(animations.ClipRectangle.X, 64, animations.ClipRectangle.Width, animations.ClipRectangle.Height), Color.White, sheepangle * 1.1f+MathHelper.Pi, new Vector2(32f,sheepdistance), scaleSize, SpriteEffects.None, 0.0097f);
                    spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/lamb_sheet"), position, animations.ClipRectangle, Color.White, sheepangle, new Vector2(32f, sheepdistance), scaleSize, SpriteEffects.None, 0.0098f);
                }
            }
        }
        #region Getters&Setters
        public Vector2 Position
        {
            get { return position; }
        }
        public float Scale
        {
            get { return scaleSize; }
        }
        public float Size
        {
            get
            {
                // A black hole collides at half its nominal size, while its field keeps the full
                // radius.
                if (type == AsteroidType.BlackHole)
                    return size * 0.5f;
                else return size;
            }
        }
        public float GravityFieldSize
        {
            get { return gravityFieldSize; }
        }
        public float GravityStrength
        {
            // A black hole pulls twice as hard as other bodies of the same scale: 300 against 150
            // per unit of scale.
            get { return type != AsteroidType.BlackHole ? gravityStrength * scaleSize : blackholepullStrength*scaleSize; }
        }
        public AsteroidType Type
        {
            get { return type; }
            // Changing the type re-picks the sprite region at once.
            set { type = value; SetClippingRect(); }
        }
#endregion

    }
}
