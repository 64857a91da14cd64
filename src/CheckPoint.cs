/*
 * Immutable checkpoint data set once by the constructor. Indicator treats a checkpoint as active
 * when the player is within Size of its CirclePosition, and aims the arrow at the average Position
 * of the active checkpoints.
 */
using Microsoft.Xna.Framework;

namespace Starcrossed
{
    public class CheckPoint
    {
        public CheckPoint(Vector2 Position, Vector2 CirclePosition, float Size)
        {
            position = Position;
            size = Size;
            circleposition = CirclePosition;
        }

        public Vector2 Position
        {
            get { return position; }
        }

        public Vector2 CirclePosition
        {
            get { return circleposition; }
        }

        public float Size
        {
            get { return size; }
        }

        #region fields

        private Vector2 position;
        private Vector2 circleposition;
        private float size;

        #endregion
    }
}
