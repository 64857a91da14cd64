/*
 * Handle to a light held by LightManager. It stores only the key and looks the light up on every
 * call, so changes made through it reach the registered Light.
 */
using System;
using Microsoft.Xna.Framework;

namespace Starcrossed
{
    public class LightReference
    {
        int index;

        public LightReference(int Index)
        {
            index = Index;
        }

        public void SetPosition(Vector2 Position)
        {
            // After Remove, GetLight returns null, so each setter here throws a
            // NullReferenceException.
            LightManager.GetLight(index).Position = Position;
        }

        public void SetRange(float Range)
        {
            LightManager.GetLight(index).Range = Range;
        }

        public void SetBrightness(float Brightness)
        {
            LightManager.GetLight(index).Brightness = Brightness;
        }

        public void SetColor(Color Color)
        {
            LightManager.GetLight(index).Color = Color;
        }

        public Light GetLight
        {
            // This is null once the light has been removed.
            get { return LightManager.GetLight(index); }
        }

        public void Remove()
        {
            LightManager.RemoveLight(index);
        }
    }
}
