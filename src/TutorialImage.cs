/*
 * Shows one tutorial picture at a fixed spot in a level. It fades in as the astronaut comes within
 * range during gameplay and fades out in other states. Most pictures pulse in scale and
 * "tutorial6" jitters. "tutorial1" is built from three slices of one texture, and the second slice
 * repeatedly slides along a path and fades out. Update must run each frame before Draw, because it
 * advances the shared pulse and drag phases and sets every sprite's colour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Starcrossed
{
    public class TutorialImage
    {
        private List<Sprite> sprites;
        private Vector2 position;

        public TutorialImage(string Spritepath, Vector2 Position)
        {
            position = Position;
            sprites = new List<Sprite>();

            // The path string picks the layout, so only this exact path gets the three-slice
            // version.
            if (Spritepath == "Graphics/Tutorial/tutorial1")
            {
                // The three source rectangles split the texture into rows 0-250, 295-512 and
                // 250-295, each with its own origin and doubled scale.
                sprites.Add(new Sprite(position, Spritepath, new Vector2(256, 256), new Rectangle(0, 0, 512, 250)));
                sprites[0].Strech(2);

                sprites.Add(new Sprite(position, Spritepath, new Vector2(256, -39), new Rectangle(0, 295, 512, 217)));
                sprites[1].Strech(2);

                sprites.Add(new Sprite(position + new Vector2(-32, 20), Spritepath, new Vector2(256, 6), new Rectangle(0, 250, 512, 45)));
                sprites[2].Strech(2);
            }
            else
            {
                sprites.Add(new Sprite(position, Spritepath));
                sprites[0].Strech(2);
            }
            customimagepulse = 0;
            customimagedrag = 0;
        }

        private float customimagepulse;
        private float customimagedrag;
        public void Update(Vector2 AstronautPosition, InGameState Ingamestate)
        {
            if (Ingamestate == InGameState.GamePlay)
            {
                // Both phases advance only during GamePlay, so the animation pauses in other
                // states.
                customimagepulse += 0.1f;
                customimagepulse = customimagepulse > MathHelper.TwoPi ? customimagepulse - MathHelper.TwoPi : customimagepulse;

                // The drag cycle is 3π long. About 35 frames of sliding (2π at 0.18 per frame) are
                // followed by about 17 frames of fading.
                customimagedrag += 0.18f;
                customimagedrag = customimagedrag > MathHelper.TwoPi * 1.5f ? customimagedrag - MathHelper.TwoPi * 1.5f : customimagedrag;
            }

            #region special case image logic

            // The special case is chosen from the first sprite's texture path.
            switch (sprites[0].TextureString)
            {
                case "Graphics/Tutorial/tutorial1":
                    sprites[0].Strech(2 + (float)Math.Sin(customimagepulse) * 0.1f);
                    if (customimagedrag < MathHelper.TwoPi)
                    {
                        // The slide goes from position+(122,-70) at phase 0 to position+(-28,20)
                        // at phase 2π.
                        sprites[1].Position = position - new Vector2(-170, 100) + new Vector2(-150, 90) * (customimagedrag / MathHelper.TwoPi) + new Vector2(-48, 30);
                        sprites[1].Color = Color.Lerp(sprites[1].Color, Color.White, 0.3f);
                        sprites[2].Color = Color.Lerp(sprites[2].Color, Color.White, 0.1f);
                    }
                    else
                    {
                        sprites[1].Color = Color.Lerp(sprites[1].Color, Color.FromNonPremultiplied(255, 255, 255, 0), 0.13f);
                        sprites[2].Color = Color.Lerp(sprites[2].Color, Color.FromNonPremultiplied(255, 255, 255, 0), 0.2f);
                        sprites[1].Position += new Vector2(-0.8f, 0.5f);
                    }

                    // In GameStart the slices are hidden right away, after the branch above has
                    // set their colours.
                    if (Ingamestate == InGameState.GameStart)
                    {
                        sprites[1].Color = Color.FromNonPremultiplied(255, 255, 255, 0);
                        sprites[2].Color = Color.FromNonPremultiplied(255, 255, 255, 0);
                    }

                    break;
                case "Graphics/Tutorial/tutorial6":
                    // Each frame the offset is sin(pulse) times a fresh random value in -5..5 on
                    // each axis, so it stays within 5 pixels.
                    sprites[0].Position = position + new Vector2((float)Math.Sin(customimagepulse) * Utils.RandomFloat(-5,5), (float)Math.Sin(customimagepulse) * Utils.RandomFloat(-5, 5));
                    break;
                default:
                    sprites[0].Strech(2 + (float)Math.Sin(customimagepulse) * 0.1f);
                    break;
            }

            #endregion

            if (Ingamestate == InGameState.GamePlay)
            {
                // The target alpha is 255 within 500 pixels of the astronaut and falls to 0 at
                // 755. At 600 it is 155. The colour moves 30% toward the target each frame.
                sprites[0].Color = Color.FromNonPremultiplied(255,255,255, (int)MathHelper.Lerp(sprites[0].Color.A, 255 - MathHelper.Clamp(Vector2.Distance(AstronautPosition, position) - 500, 0, 255), 0.3f));
            }
            else if (Ingamestate == InGameState.GameStart)
            {
                sprites[0].Color = Color.FromNonPremultiplied(255, 255, 255, 0);
            }
            else
            {
                // Outside GamePlay and GameStart the picture fades 10% per frame toward invisible.
                sprites[0].Color = Color.FromNonPremultiplied(255, 255, 255, (int)MathHelper.Lerp(sprites[0].Color.A, 0, 0.1f));
            }
        }

        public void Draw(SpriteBatch spritebatch)
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                // Every slice is drawn at layer depth 0.03.
                sprites[i].Draw(spritebatch, 0.03f);
            }
        }
    }
}
