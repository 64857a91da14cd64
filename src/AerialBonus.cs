/*
 * Computes score bonuses for a flight from the start and landing positions held in static fields.
 * Reset(pos) puts both ends of the flight at one point, so the flight bonus is zero until LandPos
 * moves. The momentum bonus uses only the angle passed in. AddFlightDistance adds each movement
 * into pointVector, which Reset clears.
 */
using Microsoft.Xna.Framework;

namespace Starcrossed
{
    public static class AerialBonus
    {
        //bonus scores and their calculations
        private const int FlightBonusDistance = 1500;
        /// <summary>
        /// The flight bonus is this fraction of the straight-line distance, applied only past
        /// FlightBonusDistance.
        /// </summary>
        private const float FlightBonusMultiplier = 0.15f;
        private const float LandingBonusAngle = 2;
        private const float LandingBonusMultiplier = 100;

        //point vector for flight bonus
        private static Vector2 pointVector = Vector2.Zero;

        //start and landing positions since greatest distance bonus
        private static Vector2 startPos;
        private static Vector2 landPos;

        //#ACCESSORS AND MUTATORS#
        public static Vector2 StartPos
        {
            get { return startPos; }
            set { startPos = value; }
        }
                
        public static Vector2 LandPos
        {
            get { return landPos; }
            set { landPos = value; }
        }

        //initial dangling
        public static void Reset(Vector2 pos)
        {
            StartPos = LandPos = pos;
            pointVector = Vector2.Zero;
        }

        public static void Reset()
        {
            pointVector = Vector2.Zero;
        }

        public static int CalculateFlightBonus()
        {
            // Straight-line distance only, so the path flown between the two points has no effect.
            // Example: 2000 apart gives (int)(2000 * 0.15) = 300; exactly 1500 gives 0.
            float dist = Vector2.Distance(LandPos, StartPos);
            if (dist > FlightBonusDistance)
                return (int)(dist * FlightBonusMultiplier);
            else
                return 0; //dont count flight bonus if below distance
        }

        public static void AddFlightDistance(Vector2 movement)
        {
            pointVector += movement;
        }

        public static int CalculateMomentumBonus(float angle)
        {
            // Only angles strictly above 2 score, and the result is (angle - 1) * 100 truncated.
            // Example: 2.5 gives 150; 2 gives 0.
            if (angle > LandingBonusAngle)
                return (int)((angle - 1) * LandingBonusMultiplier);
                else
                return 0;
        }
    }
}
