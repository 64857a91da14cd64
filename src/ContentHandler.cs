using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Starcrossed
{
    /// <summary>
    /// A class that handles content (Textures and Fonts)
    /// </summary>
    public static class ContentHandler
    {
        /// <summary>
        /// Initialize must run before any other member, because the dictionaries stay null until
        /// then.
        /// </summary>
        static ContentManager Content = null;

        //The dictionary that holds the textures
        static Dictionary<string, Texture2D> Textures;
        //The dictionary that holds the fonts
        static Dictionary<string, SpriteFont> Fonts;

        /// <summary>
        /// Initializes the ContentManager for the static class. This is required so that
        /// the class can retrieve textures from a given filepath
        /// </summary>
        /// <param name="c">An instance of the ContentManager</param>
        public static void Initialize(ContentManager c)
        {
            Textures = new Dictionary<string, Texture2D>();
            Fonts = new Dictionary<string, SpriteFont>();
            Content = c;
        }

        /// <summary>
        /// Gets a texture for the drawing methods to use, Loads it into the dictionary if it is not already there.
        /// </summary>
        /// <param name="path">The filepath pointing to where the ContentManager have to retrieve it from</param>
        /// <returns>A Texture2D instance from the filepath supplied</returns>
        public static Texture2D GetTexture2D(string path)
        {
            // Loads lazily on first request; later calls return the cached texture.
            if (!Textures.ContainsKey(path))
                Textures.Add(path, Content.Load<Texture2D>(path));

            return Textures[path];
        }

        /// <summary>
        /// Loads the specified Texture2D from its path, adds it to the dictionary
        /// </summary>
        /// <param name="path">The path of the texture2D to be added</param>
        public static void LoadTexture2D(string path)
        {
            if (!Textures.ContainsKey(path))
            {
                Textures.Add(path, Content.Load<Texture2D>(path));
            }
        }

        /// <summary>
        /// Removes the specified Texture2D from the dictionary
        /// </summary>
        /// <param name="path">The path of the texture2D to be removed</param>
        public static void UnloadTexture2D(string path)
        {
            // Removes the entry from this dictionary only. The ContentManager keeps its own copy,
            // so a later GetTexture2D with the same path gets the asset back from it.
            if (Textures.ContainsKey(path))
            {
                Textures.Remove(path);
            }
        }

        /// <summary>
        /// Gets a SpriteFont for the drawing methods to use, Loads it into the dictionary if it is not already there.
        /// </summary>
        /// <param name="path">The filepath pointing to where the ContentManager have to retrieve it from</param>
        /// <returns>A SpriteFont instance from the filepath supplied</returns>
        public static SpriteFont GetSpriteFont(string path)
        {
            if (!Fonts.ContainsKey(path))
                Fonts.Add(path, Content.Load<SpriteFont>(path));

            return Fonts[path];
        }

        /// <summary>
        /// Loads the specified SpriteFont from its path, adds it to the dictionary
        /// </summary>
        /// <param name="path">The path of the Spritefont to be added</param>
        public static void LoadSpriteFont(string path)
        {
            if (!Fonts.ContainsKey(path))
            {
                Fonts.Add(path, Content.Load<SpriteFont>(path));
            }
        }

        /// <summary>
        /// Removes the specified SpriteFont from the dictionary
        /// </summary>
        /// <param name="path">The path of the SpriteFont to be removed</param>
        public static void UnloadSpriteFont(string path)
        {
            if (Fonts.ContainsKey(path))
                Fonts.Remove(path);
        }

        /// <summary>
        /// Generated textures share the dictionary with loaded ones, keyed by name. If the name
        /// already exists nothing is generated, so the size and colour of the first call are kept.
        /// </summary>
        public static void GenerateTexture2D(string name, GraphicsDevice graphicsDevice, int width, int height, Color color)
        {
            if (!Textures.ContainsKey(name))
            {
                Texture2D t = new Texture2D(graphicsDevice, width, height);

                // SetData needs exactly width * height colours. For a 1x1 texture that is a single
                // entry.
                Color[] colorArray = new Color[width * height];

                for (int i = 0; i < colorArray.Length; i++)
                {
                    colorArray[i] = color;
                }

                t.SetData<Color>(colorArray);

                Textures.Add(name, t);
            }
        }

        /// <summary>
        /// Preloads every texture and font so that first use during play does not trigger a load.
        /// Call it only after Initialize.
        /// </summary>
        public static void LoadAll()
        {
            //Load all textures
            string[] texturestoload = new string[]{
                    "Graphics/logo_melraren", "Graphics/logo_dare", "Graphics/logo_team",
                    "Graphics/asteroids",
                    "Graphics/astronaut",
                    "Graphics/available",
                    "Graphics/world_circle",
                    "Graphics/lamb_sheet", 
                    "Graphics/coinsheet",
                    "Graphics/menu_background",
                    "Graphics/menu_level_select",
                    "Graphics/menu_foreground",
                    "Graphics/light",
                    "Graphics/menu_title",
                    "Graphics/rocket_projectile",
                    "Graphics/menu_play_button",
                    "Graphics/icons_mainmenu",
                    "Graphics/star_award",
                    "Graphics/temperature_overlay",
                    "Graphics/level_asteroid",
                    "Graphics/Tutorial/tutorial1",
                    "Graphics/Tutorial/tutorial2",
                    "Graphics/Tutorial/tutorial3",
                    "Graphics/Tutorial/tutorial4",
                    "Graphics/Tutorial/tutorial5",
                    "Graphics/Tutorial/tutorial6",
                    "Graphics/Tutorial/howtoplay",
                    "Graphics/arrow_home",
                    "Graphics/icons_gamescreens",
                    "Graphics/ingame_background_sheet",
                    "Graphics/particles_sheet",
                    "Graphics/sun_sheet",
                    "Graphics/trail",
                    "Graphics/trial_banner",
                    "Graphics/protoplay_gamefinished",
            };

            for (int i = 0; i < texturestoload.Length; i++)
            {
                ContentHandler.LoadTexture2D(texturestoload[i]);
            }

            //Load all spritefonts
            string[] spritefontstoload = new string[]{
                    "Graphics/Fonts/fontsheet",
                    "Graphics/Fonts/fontsheet_slim",
                    "Graphics/Fonts/fontsheet_fat_w_outline",
                    "Graphics/Fonts/fontsheet_bignumbers",
            };

            for (int i = 0; i < spritefontstoload.Length; i++)
            {
                ContentHandler.LoadSpriteFont(spritefontstoload[i]);
            }
        }
    }
}
