/*
 * Turns an angle into an integer bonus: it multiplies by 102, truncates, and keeps the raw product
 * for Bonus.
 */
namespace Starcrossed
{
    public static class LandingBonus
    {
        private const int bonusMultiplier = 102;

        private static float bonus;

        public static int Calculate(float angle)
        {
            bonus = (angle * bonusMultiplier);

            return (int)bonus;
        }
        public static int Bonus { get { return (int)bonus; } }
    }
}
