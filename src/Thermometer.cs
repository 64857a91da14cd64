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
            CurrentTemp = 125;
            this.Update();
        }

        #endregion

        #region GameLoop Methods

        public void Update()
        {
            if (MathHelper.Distance(CurrentTemp, maximum) < rumblestart)
                Camera.Rumble(((rumblestart - MathHelper.Distance(CurrentTemp, maximum)) / rumblestart) * rumblestrenght);
            else if (MathHelper.Distance(CurrentTemp, 0) < rumblestart)
                    Camera.Rumble(((rumblestart - MathHelper.Distance(CurrentTemp, 0)) / rumblestart) * rumblestrenght);

                CurrentTemp = MathHelper.Clamp(CurrentTemp, 0, 250);
        }

        #endregion

        #region Properties
        public float Temperature
        {
            get { return CurrentTemp; }
            set { CurrentTemp = MathHelper.Clamp(value, 0, 250); }
        }

        public float Min
        {
            get { return 0; }
        }
        public float Half
        {
            get { return 125; }
        }
        public float Max
        {
            get { return 250; }
        }
        #endregion
    }
}
