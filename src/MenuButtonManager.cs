using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
    /// <summary>
    /// Handles one press at a time. A hit latches its button name, and Update returns that name
    /// after a short frame delay.
    /// </summary>
    public class MenuButtonManager
    {

        private const int delayTimerMax = 5;
        private int delayTimer;
        private Dictionary<string, MenuButton> menubuttons;
        private string activated;

        public MenuButtonManager()
        {
            activated = null;
            delayTimer = 0;
            menubuttons = new Dictionary<string, MenuButton>();
        }

        /// <summary>
        /// Adds a button under the given name.
        /// </summary>
        public void AddButton(MenuButton menubutton, string name)
        {
            // Dictionary.Add throws if the name is already used.
            menubuttons.Add(name, menubutton);
        }

        /// <summary>
        /// returns a single button by name.
        /// </summary>
        public MenuButton GetButton(string name)
        {
            // An unknown name throws KeyNotFoundException.
            return menubuttons[name];
        }

        /// <summary>
        /// Deactivate all the menu buttons, to be called in the entry of the menu state.
        /// </summary>
        public void Reset()
        {
            delayTimer = 0;
            activated = null;
        }

        /// <summary>
        /// Call when a user is touching the screen to see if a menu button was hit. 
        /// </summary>
        /// <param name="touchpoint">The point to check collision with</param>
        /// <returns>False if no buton was hit, true if any key was hit</returns>
        public bool CheckButtonPress(Point touchpoint)
        {
            // While a press is pending, further touches are ignored, so only the first hit is
            // reported.
            if (activated == null)
            {
                // If buttons overlap, the first one enumerated that reports a hit wins.
                foreach (KeyValuePair<string, MenuButton> item in menubuttons)
                {
                    if (item.Value.CheckButtonPress(touchpoint))
                    {
                        activated = item.Key;
                        return true;
                    }
                }
            }
            return false;
        }

        public bool ButtonPressed()
        {
            if (activated != null)
                return true;
            return false;
        }

        /// <summary>
        /// Call to update all the menu buttons
        /// </summary>
        /// <returns>Returns the key of whichever button was hit</returns>
        public string Update()
        {
            foreach (KeyValuePair<string, MenuButton> item in menubuttons)
            {
                item.Value.Update();
            }
            if (activated != null)
            {
                // The counter climbs 0→5 over five calls, so the name comes back on the sixth
                // Update after the press.
                if (delayTimer < delayTimerMax)
                    delayTimer++;
                else
                {
                    delayTimer = 0;
                    string temp = activated;
                    // Clearing the latch lets CheckButtonPress accept touches again.
                    activated = null;
                    return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// Call to draw all the menu buttons
        /// </summary>
        public void Draw(SpriteBatch spritebatch)
        {
            foreach (KeyValuePair<string, MenuButton> item in menubuttons)
            {
                item.Value.Draw(spritebatch);
            }
        }

        /// <summary>
        /// Call to draw all the menu buttons with color tint
        /// </summary>
        public void Draw(SpriteBatch spritebatch, Color color)
        {
            foreach (KeyValuePair<string, MenuButton> item in menubuttons)
            {
               // The tinted draw goes straight to each button's Sprite and skips MenuButton.Draw.
               item.Value.Sprite.Draw(spritebatch, color);
            }
        }
    }
}
