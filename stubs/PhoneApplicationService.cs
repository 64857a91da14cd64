// Stand-in for Windows Phone's Microsoft.Phone.Shell.PhoneApplicationService: the phone raises
// Deactivated when the game goes to the background; here it is raised when the game window loses focus.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Phone.Shell
{
    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        private static PhoneApplicationService current = new PhoneApplicationService();

        public static PhoneApplicationService Current
        {
            get { return current; }
        }

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        /// <summary>
        /// Raises Deactivated whenever the game's window loses focus.
        /// </summary>
        public void Attach(Game game)
        {
            game.Deactivated += (sender, e) =>
            {
                if (Deactivated != null)
                {
                    Deactivated(this, new DeactivatedEventArgs());
                }
            };
        }
    }
}
