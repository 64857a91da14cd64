/*
 * Registry of every Light, keyed by an increasing integer that is handed back wrapped in a
 * LightReference. Initialize must run before any other call and empties the registry. Draw passes
 * the asteroid list to each registered light.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input.Touch;

namespace Starcrossed
{
    public static class LightManager
    {
        public static void Initialize()
        {
            lights = new Dictionary<int, Light>();
            // Numbering restarts at 0, so a LightReference kept from before this call can address
            // a light added after it.
            referencecount = 0;
        }

        public static void Draw(SpriteBatch spritebatch, List<Asteroid> asteroids)
        {
            foreach (Light light in lights.Values)
            {
                light.Draw(spritebatch, asteroids);
            }
        }

        public static LightReference AddLight(Light Light)
        {
            LightReference lightreference = new LightReference(referencecount);

            lights.Add(referencecount, Light);
            // Keys are not reused while the counter runs, so a removed key stays empty and
            // GetLight returns null for it.
            referencecount += 1;

            return lightreference;
        }

        public static void RemoveLight(int Index)
        {
            // Removing an unknown or already removed key does nothing.
            if (lights.ContainsKey(Index))
            {
                lights.Remove(Index);
            }
        }

        public static Light GetLight(int Index)
        {
            if (lights.ContainsKey(Index))
            {
                return lights[Index];
            }
            return null;
        }

        #region fields

        private static int referencecount;
        private static Dictionary<int, Light> lights;

        #endregion
    }
}
