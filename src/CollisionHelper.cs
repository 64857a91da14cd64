using Microsoft.Xna.Framework;

namespace Starcrossed
{
    /// <summary>
    /// helper methods for collision detection
    /// </summary>
    public struct CollisionHelper
    {
        /// <summary>
        /// simple circle collision
        /// </summary>
        /// <param name="Position1">position of circle1</param>
        /// <param name="Position2">position of circle2</param>
        /// <param name="Size1">radius of circle1</param>
        /// <param name="Size2">radius of circle2</param>
        /// <returns>boolean that indicates collision</returns>
        public static bool CircleCollision(Vector2 Position1, Vector2 Position2, float Size1, float Size2)
        {
            // strict less-than means circles that only touch do not collide, e.g. radii 2 and 3
            // with centers exactly 5 apart gives false
            return (Vector2.Distance(Position1, Position2) < (Size1 + Size2));
        }
    }
}
