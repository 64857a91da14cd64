// Stand-in for Windows Phone's vibrator, Microsoft.Devices.VibrateController: there is no vibrator here,
// so each call writes one line to standard output, which shows what the vibrator was asked.
using System;

namespace Microsoft.Devices
{
    public class VibrateController
    {
        private static VibrateController defaultcontroller = new VibrateController();

        public static VibrateController Default
        {
            get { return defaultcontroller; }
        }

        public void Start(TimeSpan duration)
        {
            // There is no duration check here; the phone's controller rejects durations outside 0
            // to 5 s.
            Console.WriteLine("vibrate " + (int)duration.TotalMilliseconds + " ms");
        }

        public void Stop()
        {
            Console.WriteLine("vibrate stop");
        }
    }
}
