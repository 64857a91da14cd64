/*
 * Runs a fixed pool of 20 ScreenText objects and a queue of their free indices. Initialize fills
 * the pool and queues every index. Add takes an index from the queue, and Update puts an index
 * back once its text reports that it has finished.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
    /// <summary>
    /// Handles the creation, updating and drawing of ScreenText
    /// </summary>
    public static class ScreenTextManager
    {
        private static ScreenText[] ScreenTextPool = new ScreenText[20];

        private static Queue<int> FreeTexts = new Queue<int>(20);

        public static void Initialize()
        {
            for (int i = 0; i < ScreenTextPool.Length; i++)
            {
                ScreenTextPool[i] = new ScreenText();
                FreeTexts.Enqueue(i);
            }
        }

        public static void Update()
        {
            // Only active texts are updated, so each index is queued again exactly once, on the
            // call where its text deactivates.
            for (int i = ScreenTextPool.Length - 1; i > -1; i--)
            {
                if (ScreenTextPool[i].IsActive)
                {
                    if (ScreenTextPool[i].Update())
                    {
                        //The text has deactivated. Put it's "ID" back in the queue
                        FreeTexts.Enqueue(i);
                    }
                }
            }
        }

        public static void Add(Vector2 Position, string Text, Color Color, float Size)
        {
            if (FreeTexts.Count == 0) return; //every text is showing: leave this one out
            ScreenTextPool[FreeTexts.Dequeue()].Activate(Position , Text, Color,Size);
        }

        public static void Draw(SpriteBatch spritebatch)
        {
            // Inactive texts keep their last values but are skipped here, so nothing stale is
            // drawn.
            for (int i = 0; i < ScreenTextPool.Length; i++)
            {
                if (ScreenTextPool[i].IsActive)
                {
                    ScreenTextPool[i].Draw(spritebatch);
                }
            }
        }
    }
}
