using Microsoft.Phone.Shell;

namespace Starcrossed
{
    public static class Program
    {
        /// <summary>
        /// Joins the phone's stand-ins to the game: the background event and the touch screen with its Back key.
        /// </summary>
        public static PhoneInput Join(Game1 game)
        {
            PhoneApplicationService.Current.Attach(game);
            PhoneInput input = new PhoneInput(game);
            game.Components.Add(input);
            return input;
        }

        public static void Main()
        {
            using (Game1 game = new Game1())
            {
                Join(game);
                //the phone's screen showed the 30fps that Game1 asks for; a desktop would run it as fast as it can draw
                game.IsFixedTimeStep = true;
                game.Run();
            }
        }
    }
}
