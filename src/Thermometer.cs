/*
 * Holds a temperature kept between 0 and 250 by the setter and the constructor. Each Update asks
 * the camera to rumble, harder the closer the value sits to either limit, and then clamps the
 * value.
 */
using System;
using Microsoft.Xna.Framework;

namespace Starcrossed
{
    public class Thermometer
    {

        #region Thermometer Configuration Variables

        private const float maximum = 250; // Temperature Limits
        private const float rumblestart = 30f; // Temperature - when to start rumbling
        private const float rumblestrenght = 10f; // Maximum rumble when closest to max or min temperature
        private const float minimum = 0;

        #endregion

        #region Variables

        private float CurrentTemp;
        
        #endregion

        #region Constructor & Init

        public Thermometer()
        {
            // 125 is 95 from both limits, so the first Update causes no rumble.
            CurrentTemp = 125;
            this.Update();
        }

        #endregion

        #region GameLoop Methods

        public void Update()
        {
            // Rumble grows linearly over the last 30 degrees before a limit. At 235 the distance
            // is 15, so (30 - 15) / 30 * 10 gives 5, and at 250 it reaches 10. With a 250 range,
            // the two checks can never both match.
            if (MathHelper.Distance(CurrentTemp, maximum) < rumblestart)
                Camera.Rumble(((rumblestart - MathHelper.Distance(CurrentTemp, maximum)) / rumblestart) * rumblestrenght);
            else if (MathHelper.Distance(CurrentTemp, minimum) < rumblestart)
                    Camera.Rumble(((rumblestart - MathHelper.Distance(CurrentTemp, minimum)) / rumblestart) * rumblestrenght);

                CurrentTemp = MathHelper.Clamp(CurrentTemp, minimum, maximum);
        }

        #endregion

        #region Properties
        public float Temperature
        {
            get { return CurrentTemp; }
            set { CurrentTemp = MathHelper.Clamp(value, minimum, maximum); }
        }

        public float Min
        {
            get { return minimum; }
        }
        public float Half
        {
            get { return 125; }
        }
        public float Max
        {
            get { return maximum; }
        }
        #endregion
    }
}
