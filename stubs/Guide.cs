// Stand-in for the phone's marketplace, Microsoft.Xna.Framework.GamerServices.Guide: no message box is
// shown and nothing can be bought here, so it answers unpaid: no choice made, nothing bought.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// The button the player chose in the purchase message box: none.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            // Always null, as if cancelled; XNA returns the button chosen.
            return null;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("marketplace");
        }
    }
}
