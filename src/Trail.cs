/*
 * Keeps a short history of positions and draws it as a fading ribbon of sprites. Update is fed the
 * newest position and sets a target length from how far the point moved since the previous call.
 * The stored list then steps toward that length by one entry per call. Draw fills each gap between
 * stored points with interpolated sprites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Starcrossed
{
    public class Trail
    {
        private float trailLenghtMultiplier = 3;
        private int maxTrailLenght = 100;
        private List<Vector2> positions;
        private Vector2 lastUpdatePosition;
        private int trailLenght = 100;
        private Color color;
        private Rectangle cliprect = new Rectangle(128, 0, 16, 16);
        private Texture2D texture;

        public Trail(Color Color)
        {
            color = Color;
            positions = new List<Vector2>(maxTrailLenght);
            texture = ContentHandler.GetTexture2D("Graphics/trail");
        }

        public void Update(Vector2 position, bool snapped)
        {
            // The target is the movement times 3, capped at 100 and truncated, so moving 10 units
            // gives 30. When snapped is false the target is 0, and the trail shrinks away one
            // point per call.
            trailLenght = (int)(snapped ? MathHelper.Clamp(Vector2.Distance(position, lastUpdatePosition) * trailLenghtMultiplier, 0, maxTrailLenght) : 0);

            // Below the target, a point is appended. At the target, the oldest point is dropped
            // and the new one is added, so the window slides. Above the target, the oldest point
            // is dropped and the rest shift left so the newest position still ends last.
            if (positions.Count < trailLenght)
            {
                positions.Add(position);
            }
            else
            {
                if (positions.Count > 0)
                {
                    positions.RemoveAt(0);
                }

                if (positions.Count < trailLenght)
                {
                    positions.Add(position);
                }
                else if (positions.Count > 0)
                {
                    for (int i = 0; i < positions.Count - 1; i++)
                    {
                        positions[i] = positions[i + 1];
                    }
                    positions[positions.Count - 1] = position;
                }

            }

            lastUpdatePosition = position;
        }

        public int Count
        {
            get { return positions.Count; }
        }

        public void Draw(SpriteBatch spritebatch, float Drawsize)
        {
            if (positions.Count > 1)
            {
                Vector2 drawPosition;
                float alpha;

                int p = 0;

                // At Drawsize 1, each gap gets between 4 and 16 sprites. Smaller sizes raise both
                // bounds.
                float segmentsstart = 2f + 2f * (2f - Drawsize);
                float seghmetsend = 8f + 8f * (2f - Drawsize);
                Vector2 pos2, pos1;
                int segments;
                float fraction;
                Vector2 Origin = new Vector2(8f, 8f);

                float total = positions.Count;
                for (p = 0; p < total - 1; p++)
                {
                    pos1 = positions[p];
                    pos2 = positions[p + 1];

                    // fraction runs from 0 at the oldest point toward 1 at the newest. Older parts
                    // therefore keep the base color, are more transparent and draw smaller, while
                    // newer parts fade toward white.
                    fraction = p / total;

                    // Sprite spacing grows from 2 units at the old end to 10 at the new end. A
                    // 40-unit gap at fraction 0 wants 20 sprites, but at Drawsize 1 it is capped
                    // at 16.
                    segments = (int)MathHelper.Clamp(Vector2.Distance(pos1, pos2) / MathHelper.Lerp(2f, 10f, fraction), segmentsstart, seghmetsend);

                    for (int i = 0; i < segments; i++)
                    {
                        drawPosition = Vector2.Lerp(pos1, pos2, 1f / segments * i);
                        alpha = 0.1f + MathHelper.Lerp(fraction, (p+1) / total, 1f / segments * i);
                        spritebatch.Draw(texture, drawPosition, null, Color.FromNonPremultiplied(this.color.R + (int)((255 - this.color.R) * fraction), this.color.G + (int)((255 - this.color.G) * fraction), this.color.B + (int)((255 - this.color.B) * fraction), 50 + (int)(205f * fraction)), 0.0f, Origin, alpha * Drawsize, SpriteEffects.None, 0.1f);
                    }
                }
            }
        }
    }
}
