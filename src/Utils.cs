/*
 * Wraps one shared Random for float ranges, inclusive int ranges and random angles or directions
 * in [0, 2pi).
 */
using System;
using Microsoft.Xna.Framework;


namespace Starcrossed
{
    public static class Utils
    {
        private static Random random =  new Random();
        
        public static float RandomFloat(float min, float max)
        {
            return min + (float)(random.NextDouble() * (max - min));
        }
        
        /// <summary>
        /// Adds 1 because Random.Next excludes its upper bound, so max itself can be returned.
        /// </summary>
        public static int RandomInt(int min, int max)
        {
            return random.Next(min, max + 1);
        }

        /// <summary>
        /// Rotates the unit vector (0, -1) by a random angle, giving a direction of length 1.
        /// </summary>
        public static Vector2 RandomDirection
        {
            get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ((((float)random.NextDouble() * MathHelper.TwoPi)))); }
        }

        public static float RandomAngle
        {
            get { return (((float)random.NextDouble() * MathHelper.TwoPi)); }
        }
    }
}
