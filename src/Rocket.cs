/*
 * A bazooka rocket that flies in a straight line for up to 50 Update calls and then spends 40 more
 * frames as a fading explosion. It owns a light from LightManager that follows it, and Update
 * returns true once, when the light is removed and the rocket is done. Each Update checks
 * asteroids, then suns, then ages the rocket. A hit on a solid asteroid snaps the rocket to the
 * surface and explodes it. Exploding asteroids are removed and push the astronaut. Black holes
 * bend and slow the rocket, and suns end it quietly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System;

namespace Starcrossed
{
    public class Rocket
    {
        /// <summary>
        /// The collision radius added to asteroid and sun radii.
        /// </summary>
        private const int size = 16;
        private const int explosionSize = 32;
        /// <summary>
        /// lifeTime below this means in flight. From this value to maxLifeTime the rocket is
        /// exploding.
        /// </summary>
        private const int explosionStartTime = 50;
        private const int maxLifeTime = 90;
        private const int explosionHarmfulTime = 1;
        private static float speed = 24;
        private int lifeTime;
        private Vector2 position;
        private Vector2 movement = Vector2.Zero;
        private float power;
        private LightReference light;
        /// <summary>
        /// Set to the surface normal at impact and passed to the explosion particles.
        /// </summary>
        private Vector2 explosiondir = Vector2.Zero;

        public Rocket(Vector2 Position, Vector2 Direction)
        {
            position = Position;
            movement = Direction * speed;
            light = LightManager.AddLight(new Light(Position, Color.White, 200, 0.5f));
            power = 1;
        }

        public Rocket(Vector2 Position, Vector2 Direction, float Power)
        {
            position = Position;
            power = Power;
            // Power scales the speed: power 0.5 gives 12 pixels per frame.
            movement = Direction * speed * power;
            light = LightManager.AddLight(new Light(Position, Color.White, 200, 0.5f));
        }
        public bool Update(ref Level level, Astronaut astronaut)
        {
            light.SetPosition(position);
            if (lifeTime < explosionStartTime)
            {
                // A second trail puff halfway along the step fills the gap left by fast movement.
                ParticleEffect.CreateRocketTrail(position, Direction);
                ParticleEffect.CreateRocketTrail(position + movement / 2, Direction);
                position += movement;
            }
            else
            {
                // Brightness falls from 0.8 at lifeTime 50 to 0.4 at 70 and 0 at 90.
                light.SetBrightness((1 - ((lifeTime - explosionStartTime) / 40f)) * 0.8f);
                // Only a rocket that aged out in flight reaches exactly 50 here. Collisions leave
                // lifeTime at 51 or more by the next call, so their effects are played at impact
                // instead.
                if (lifeTime == explosionStartTime)
                {
                    light.SetRange(800);
                    AudioHandler.PlaySoundEffect("Sounds/bazooka_impact", position, Camera.Position);
                    // Rumble is 300 minus a third of the astronaut's distance: 100 at 600 pixels,
                    // and 0 from 900 on.
                    Vibration.DistantExplosion((int)Math.Max((300 - (int)(Vector2.Distance(astronaut.Position, position) / 3)),0));
                    ParticleEffect.CreateNewExplosion(position, explosiondir, 0.5f);
                }
            }

            // The loop runs backward through the list, and an asteroid may be removed during it.
            for (int i = level.Asteroids.Count - 1; i > -1; i--)
            {
                float dist = Vector2.Distance(position, level.Asteroids[i].Position);
                if (dist < level.Asteroids[i].Size + size)
                {
                    if (level.Asteroids[i].Type != AsteroidType.BlackHole)
                    {
                        // The rocket is pushed out to exactly touching distance along the line
                        // from the asteroid's center.
                        position = level.Asteroids[i].Position + Vector2.Normalize(position - level.Asteroids[i].Position) * (level.Asteroids[i].Size + size);
                        explosiondir = position - level.Asteroids[i].Position;
                        // Only the first contact starts the explosion. Later frames just keep the
                        // rocket on the surface.
                        if (lifeTime < explosionStartTime)
                        {
                            lifeTime = explosionStartTime;
                            if (level.Asteroids[i].Type == AsteroidType.Exploding)
                            {
                                light.SetRange(2000);
                                ParticleEffect.CreateNewExplosion(level.Asteroids[i].Position, explosiondir, level.Asteroids[i].Scale);
                                Vibration.Explosion();
                                AudioHandler.PlaySoundEffect("Sounds/bazooka_destroyplanet");
                                if (CollisionHelper.CircleCollision(level.Asteroids[i].Position, astronaut.Position, level.Asteroids[i].GravityFieldSize, astronaut.Size))
                                {
                                    // Push strength is 1 at the asteroid center and 0 at the
                                    // gravity field edge. Halfway out gives 0.5. A snapped
                                    // astronaut is pushed against the rocket's flight, others away
                                    // from the asteroid.
                                    float power = 1f - MathHelper.Clamp(Vector2.Distance(astronaut.Position, level.Asteroids[i].Position) / level.Asteroids[i].GravityFieldSize, 0f, 1f);
                                    astronaut.AsteroidExplosion(astronaut.Snapped ? -movement : astronaut.Position - level.Asteroids[i].Position, power);
                                }
                                // The break after removal stops the loop from reading a shifted
                                // index.
                                level.Asteroids.RemoveAt(i);
                                break;
                            }
                            else
                            {
                                // A hit within 32 pixels plus the astronaut's radius gets the
                                // close-range sound and full shake, and skips the distant effects
                                // below.
                                if (CollisionHelper.CircleCollision(position, astronaut.Position, explosionSize, astronaut.Size))
                                {
                                    light.SetRange(800);
                                    AudioHandler.PlaySoundEffect("Sounds/bazooka_impact_feet", 1, Utils.RandomFloat(-.25f, .5f), 0);
                                    ParticleEffect.CreateNewExplosion(position, explosiondir, 1);
                                    Vibration.Explosion();
                                    break;
                                }
                                light.SetRange(800);
                                AudioHandler.PlaySoundEffect("Sounds/bazooka_impact", position, Camera.Position);
                                ParticleEffect.CreateNewExplosion(position, explosiondir, 0.5f);
                                Vibration.DistantExplosion((int)Math.Max((300 - (int)(Vector2.Distance(astronaut.Position, position) / 3)), 1));
                            }
                        }
                        // The loop stops after the first solid asteroid hit.
                        break;
                    }
                    else
                    {
                        // Inside a black hole the speed drops 15%, then a pull toward the hole
                        // worth half the new speed is added. (24,0) with the hole straight below
                        // becomes (20.4,10.2).
                        movement *= 0.85f;
                        movement += Vector2.Normalize(level.Asteroids[i].Position - position) * movement.Length() * 0.5f;
                        // This fires only at lifeTime 49. lifeTime jumps to the end, so the rocket
                        // is removed this same call without exploding.
                        if (explosionStartTime - lifeTime < 2 && explosionStartTime - lifeTime > 0)
                        {
                            lifeTime = maxLifeTime;
                        }
                    }
                }
            }

            for (int i = 0; i < level.Suns.Count; i++)
            {
                float dist = Vector2.Distance(position, level.Suns[i].Position);
                if (dist < level.Suns[i].OrbSize + size)
                {
                    if (lifeTime < explosionStartTime)
                    {
                        // Setting 51 skips the lifeTime-50 branch, so a sun hit fades out with no
                        // sound, shake or particles.
                        lifeTime = explosionStartTime + 1;
                    }
                    break;
                }
            }

            // lifeTime reaches 90 and the light is released, so the caller should drop the rocket
            // once this returns true.
            if (lifeTime < maxLifeTime)
            {
                lifeTime++;
                return false;
            }
            else
            {         
                light.Remove();
                return true;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Camera.IsVisible(position, size))
            {
                // The projectile sprite is drawn only during flight. The explosion is left to
                // particles and the light.
                if (lifeTime < explosionStartTime)
                    spriteBatch.Draw(ContentHandler.GetTexture2D("Graphics/rocket_projectile"), position, null, Color.White, (float)Math.Atan2(movement.Y, movement.X) + MathHelper.PiOver2, new Vector2(16, 32), 1, SpriteEffects.None, 0.021f);
            }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        public bool IsHarmful
        {
            // True only while lifeTime is 50 or 51, which covers the first call or two after the
            // explosion starts.
            get { return lifeTime >= explosionStartTime && lifeTime <= explosionStartTime + explosionHarmfulTime; }
        }

        public static int ExplosionSize
        {
            get { return explosionSize; }
        }

        public float Power
        {
            get { return power; }
        }

        /// <summary>
        /// This is the per-frame velocity, scaled by speed and power, not a unit vector.
        /// </summary>
        public Vector2 Direction { get { return movement; } }
    }
}
