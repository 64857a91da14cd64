/*
 * Holds a position and size that are set once in the constructor; neither can be changed
 * afterward.
 */
using Microsoft.Xna.Framework;

namespace Starcrossed
{
    public class PlayAreaCircle
    {
        private Vector2 position;
        private float size;

        public PlayAreaCircle(Vector2 Position, float Size)
        {
            position = Position;
            size = Size;
        }

        public Vector2 Position
        {
            get { return position; }
        }

        public float Size
        {
            get { return size; }
        }
    }
}
