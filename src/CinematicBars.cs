using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
    /// <summary>
    /// Used to create cinematic bars seen in movies
    /// </summary>
    public class CinematicBars
    {
        private float barheight;
        private Rectangle topbar, bottombar;

        private bool fadein;

        /// <summary>
        /// Initializes a new instance of the Cinematic Bars class
        /// </summary>
        public CinematicBars()
        {
            barheight = 0;
            // Both bars start at zero height. Their width is fixed to the screen width at
            // construction.
            bottombar = topbar = new Rectangle(0, 0, Camera.ScreenWidth, (int)barheight);
        }
        
        /// <summary>
        /// Toggles the cinematic bars fade in/ fade out mode
        /// </summary>
        public bool FadeIn
        {
            get { return fadein; }
            set { fadein = value; }
        }

        /// <summary>
        /// The height of both bars
        /// </summary>
        public float BarHeight
        {
            get { return barheight; }
            set { barheight = value; }
        }
        
        /// <summary>
        /// Gets the top bar as a rectangle. It is rectangled by the total width of the screen and barheight
        /// </summary>
        public Rectangle TopBar
        {
            get { return topbar; }
        }

        /// <summary>
        /// Gets the bottom bar as a rectangle. It is rectangled by the total width of the screen and barheight.
        /// </summary>
        public Rectangle BottomBar
        {
            get { return bottombar; }
        }

        public float MaxBarHeight = 48;

        public void Update()
        {
            if (fadein)
            {
                // Rounding up lets the height reach MaxBarHeight exactly: 0, 24, 36, 42, 45, 47,
                // 48. Truncation would stall below it.
                barheight = (int)System.Math.Ceiling(MathHelper.Lerp(barheight, MaxBarHeight, 0.5f));
            }
            else if(!fadein)
            {
                // Truncation brings the height down to 0: 48, 24, 12, 6, 3, 1, 0.
                barheight = (int)(MathHelper.Lerp(barheight, 0, 0.5f));
            }
        }

        public void Draw(SpriteBatch sb)
        {
            // The rectangles are resized only here, so TopBar and BottomBar reflect the height
            // from the last Draw.
            topbar.Height = bottombar.Height = (int)barheight;

            bottombar.Y = Camera.ScreenHeight - bottombar.Height;

            sb.Draw(ContentHandler.GetTexture2D("blackfill"), topbar, Color.White);
            sb.Draw(ContentHandler.GetTexture2D("blackfill"), bottombar, Color.White);
        }
    }
}
