/*
 * Renders the in-game background: a base 800x480 image from the sheet, stretched over the camera
 * view, then three BackgroundLayer objects drawn over it in array order, each told its index.
 * Update forwards to every layer, and the constructor calls it once so the layers have updated
 * state before the first Draw.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Starcrossed
{
    public class Background
    {
        const string backgroundsheet = @"Graphics/ingame_background_sheet";

        BackgroundLayer[] layers;

        /// <summary>
        /// Source cell for the base image at the sheet's origin; the layers use the other three
        /// 800x480 cells, at offsets 802 and 482, which leaves a two-pixel gap between cells.
        /// </summary>
        Rectangle coldRect = new Rectangle(0, 0, 800, 480);

        public Background()
        {
            layers = new BackgroundLayer[3];
            layers[0] = new BackgroundLayer(backgroundsheet, new Rectangle(802, 0, 800, 480), 4, true);
            layers[1] = new BackgroundLayer(backgroundsheet, new Rectangle(0, 482, 800, 480), 16, false);
            layers[2] = new BackgroundLayer(backgroundsheet, new Rectangle(802, 482, 800, 480), 32, false);

            Update();
        }

        public void Update()
        {
           for (int i = 0; i < layers.Length; i++)
           {
              layers[i].Update();
           }
        }

        public void Draw(SpriteBatch spritebatch)
        {
            spritebatch.Draw(ContentHandler.GetTexture2D(backgroundsheet), Camera.Viewrectangle, coldRect, Color.White, 0.0f, Vector2.Zero, SpriteEffects.None, 1.0f);
            
            for (int i = 0; i < layers.Length; i++)
            {
                layers[i].Draw(spritebatch, i);
            }
        }

    }
}
