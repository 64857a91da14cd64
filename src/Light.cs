/*
 * Lights the planets around a point: for every asteroid that is not a black hole, each light draws
 * one light texture over the asteroid, turned toward the light and faded by how far the asteroid's
 * surface is from it. A static counter gives each new light a slightly different layer depth.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using System;

namespace Starcrossed
{
    public class Light
    {
        /// <summary>
        /// Every constructed Light increments this, and nothing in the shown code ever decrements
        /// it.
        /// </summary>
        static int lightcount;
        private int depthindex;
        private Vector2 position;
        private float range;
        private float brightness;
        private Color color;

        public Light(Vector2 Position, Color Color, float Range, float Brightness)
        {
            // The creation index becomes a depth offset in Draw, so lights drawn over the same
            // asteroid get distinct depths.
            depthindex = lightcount; lightcount++;
            color = Color;
            range = Range;
            position = Position;
            // The constructor clamps brightness to 0..1, as the Brightness setter does.
            brightness = MathHelper.Clamp(Brightness, 0, 1);
        }

        public void Draw(SpriteBatch spritebatch, List<Asteroid> asteroids)
        {
            for (int i = 0; i < asteroids.Count; i++)
            {
                if (asteroids[i].Type != AsteroidType.BlackHole)
                {
                    Vector2 direction = position - asteroids[i].Position;
                    // This is the angle from the asteroid toward the light, plus a quarter turn.
                    float angle = (float)Math.Atan2(direction.Y, direction.X) + MathHelper.PiOver2;
                    // Alpha is full brightness minus a share of it that grows with surface
                    // distance over range. With brightness 0.5, range 200, distance 150 and Size
                    // 50, that is 127.5 - (100/200)*127.5, or 63. Inside the asteroid the clamp
                    // gives full brightness.
                    int intensity = (int)((255 * brightness) - MathHelper.Clamp((direction.Length() - asteroids[i].Size) / range * (255 * brightness), 0, 255));
                    // Depth is 0.03 plus index/100000, so 1000 lights stay within 0.03..0.04.
                    spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/light"), asteroids[i].Position,
                        null, Color.FromNonPremultiplied(color.R,
                        color.G,
                        color.B,
                        intensity), angle, new Vector2(64, 64), asteroids[i].Scale, SpriteEffects.None, 0.03f + (depthindex / 100000f));
                }
            }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public float Range
        {
            get { return range; }
            set { range = value; }
        }

        public float Brightness
        {
            get { return brightness; }
            // Later changes are clamped to 0..1 as well.
            set { brightness = MathHelper.Clamp(value, 0, 1); }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
    }
}
