/*
 * Wraps a sprite as a touch button that grows when pressed and eases back to its resting scale.
 * CheckButtonPress tests a point against the sprite's hit bounds and, on a hit, enlarges the
 * sprite, vibrates and plays the menu button sound. Update must be called each frame to ease the
 * scale back.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace Starcrossed
{
    public class MenuButton
    {

        Sprite sprite;  // each button has a sprite.
        float scale;    // the buttons scale

        public MenuButton(Sprite Sprite)
        {
            sprite = Sprite;
            // Default resting scale when none is given.
            scale = .8f;
            sprite.Strech(scale);
        }

        public MenuButton(Sprite Sprite, float Scale)
        {
            sprite = Sprite;
            scale = Scale;
            sprite.Strech(scale);
        }

        public void Update()
        {
            // Each call moves the current scale 60% of the way to the resting scale. Example: from
            // 1.2 to a 0.8 rest gives 0.96, then 0.864, closing in on 0.8.
            sprite.Strech(MathHelper.Lerp(sprite.Scale.X, scale, 0.6f));
        }

        public void Draw(SpriteBatch spritebatch)
        {
            sprite.Draw(spritebatch);
        }

        public bool CheckButtonPress(Point point)
        {
            if (sprite.HitBounds.Contains(point))
            {
                // The jump to 1.2 is undone over the following Update calls.
                sprite.Strech(1.2f);//puff up the button when pushed

                Vibration.ButtonClick();
                AudioHandler.PlaySoundEffect("Sounds/menubutton");
                return true;
            }
            return false;
        }

        public Vector2 Position
        {
            get { return sprite.Position; }
            set { sprite.Position = value; }
        }

        public float Rotation
        {
            get { return sprite.Rotation; }
            set { sprite.Rotation = value; }
        }

        public Sprite Sprite
        {
            get { return sprite; }
        }
        public float Height
        {
            get { return sprite.Height; }
        }
        public float Width
        {
            get { return sprite.Width; }
        }
    }
}
