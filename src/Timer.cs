using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Text;

namespace Starcrossed
{
    /// <summary>
    /// Running clock whose "m:ss" text is kept in one fixed StringBuilder, so drawing allocates
    /// nothing.
    /// </summary>
    class Timer
    {
        private TimeSpan currentTime;

        public Timer()
        {
            // Assigned through the property so the text starts as "0:00".
            CurrentTime = TimeSpan.Zero;
        }

        public TimeSpan CurrentTime
        {
            get
            {
                return currentTime;
            }

            set
            {
                // Rebuilt only when the seconds value changes; hundredths change every frame and
                // would otherwise rebuild it constantly.
                if(currentTimestring.Length == 0 ||  currentTime.Seconds != value.Seconds)
                {
                    currentTimestring.Clear();
                    // Minutes component only; Run keeps the time below ten minutes, so this is one
                    // digit.
                    currentTimestring.Concat(value.Minutes);
                    currentTimestring.Append(":");
                    if (value.Seconds < 10)
                    {
                        currentTimestring.Append("0");
                    }
                    currentTimestring.Concat(value.Seconds);
                    
                }
                currentTime = value;
            }
        }
        /// <summary>
        /// Returns the current time in hundredths of a second. 
        /// </summary>
        public int Hundredths
        {
            get
            {
                // Total time, not the component: 1:02.50 gives 6250.
                return (int)(currentTime.TotalMilliseconds / 10);
            }
        }
        /// <summary>
        /// Returns the current time in seconds.
        /// </summary>
        public int Seconds
        {
            get
            {
                return (int)currentTime.TotalSeconds;
            }
        }
        /// <summary>
        /// Returns the current time in minutes.
        /// </summary>
        public int Minutes
        {
            get
            {
                return (int)currentTime.TotalMinutes;
            }
        }
        /// <summary>
        /// Returns the curent time in hours.
        /// </summary>
        public int Hours
        {
            get
            {
                return (int)currentTime.TotalHours;
            }
        }

        /// <summary>
        /// Maximum capacity 5 fits "m:ss"; going past it makes StringBuilder throw, which the cap
        /// in Run prevents.
        /// </summary>
        private StringBuilder currentTimestring = new StringBuilder(5,5);


        /// <summary>
        /// Adds the amount of time that has passed this call to the current time.
        /// </summary>
        /// <param name="elapsed">Time that has passed since the last update</param>
        public void Run(TimeSpan elapsed)
        {
            CurrentTime += elapsed;
            if (CurrentTime.Minutes > 9)
            {
                // Caps at 9:59.999 so Minutes never reaches two digits.
                CurrentTime = new TimeSpan(0, 0, 9, 59, 999);
            }
        }

        public void Draw(SpriteBatch sb, Vector2 position)
        {
            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), currentTimestring, position, Color.White);
        }
        public void DrawWithShadow(SpriteBatch sb, Vector2 position)
        {
            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), currentTimestring, position + new Vector2(4, 4),
                Color.FromNonPremultiplied(47, 0, 55, 255), 0, Vector2.Zero, 1f, SpriteEffects.None, 0.01f);

            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), currentTimestring, position,
               Color.White);
        }
    }
}
