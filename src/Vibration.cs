/*
 * Wraps the phone's default vibration controller behind named effects, each of which vibrates only
 * while the Vibrate flag is on.
 */
using System;
using Microsoft.Devices;

namespace Starcrossed
{
    public static class Vibration
    {
        private static VibrateController vc = VibrateController.Default;
        private static bool vibrateOn = true;

        public static bool Vibrate
        {
            get { return vibrateOn; }
            set { vibrateOn = value; }
        }

        public static void Stop()
        {
            // Stop ignores the flag, so a vibration already running can still be ended after
            // vibration is switched off.
            vc.Stop();
        }

        public static void ButtonClick()
        {
            if (vibrateOn)
            {
                vc.Start(TimeSpan.FromMilliseconds(5));
            }
        }

        public static void DistantExplosion(int milliseconds)
        {
            if (vibrateOn)
            {
                // Zero or negative durations start no vibration.
                if (milliseconds > 0)
                {
                    vc.Start(TimeSpan.FromMilliseconds(milliseconds));
                }
            }
        }

        public static void Explosion()
        {
            if (vibrateOn)
            {
                vc.Start(TimeSpan.FromMilliseconds(300));
            }
        }

        public static void Land()
        {
            if (vibrateOn)
            {
                vc.Start(TimeSpan.FromMilliseconds(55));
                vc.Start(TimeSpan.FromMilliseconds(5));
            }
        }
    }
}
