using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
    /// <summary>
    /// A texture drawn by name around Center, with an optional sheet clip, scale, rotation and
    /// tint.
    /// </summary>
    public class Sprite
    {
        private string texture;
        private Rectangle clip = Rectangle.Empty;
        private Vector2 scale = new Vector2(1,1);
        public Vector2 Center, Origin;
        private Color color;
        private float rotation;

        public Vector2 Scale
        {
            get { return scale; }
        }
        public Rectangle HitBounds
        {
            get
            {
                // Axis-aligned box centered on Center; it ignores Rotation and Origin. Clip 64x32
                // at scale 2 around (100,100) gives (36, 68, 128, 64).
                return new Rectangle((int)(Center.X - clip.Width * 0.5f * scale.X), (int)(Center.Y - clip.Height * 0.5f * scale.Y), (int)(clip.Width * Scale.X), (int)(clip.Height * Scale.Y));
            }
        }
        /// <summary>
        /// Stretches the sprite by size (Width and height)
        /// </summary>
        /// <param name="size"></param>
        public void Strech(float size)
        {
            // Sets the scale outright; repeated calls do not compound.
            scale.X = size;
            scale.Y = size;
        }

        /// <summary>
        /// Stretches the sprite by x and y
        /// </summary>
        /// <param name="width"> New Width</param>
        /// <param name="height"> New Height</param>
        public void Strech(float width, float height)
        {
            scale.X = width;
            scale.Y = height;
        }

        public float Width
        {
            get { return clip.Width * Scale.X; }
        }
        public float Height
        {
            get { return clip.Height * Scale.Y; }
        }

        public Texture2D Texture 
        {
            get
            {
                // Looked up by name on each access, so a changed TextureString takes effect on the
                // next draw.
                return ContentHandler.GetTexture2D(texture);
            }
        }
        public string TextureString
                {
                    get { return texture; }
                    // Changing the name leaves ClipRect and Origin as they were set for the old
                    // texture.
                    set { texture = value; }
                }
        
        /// <summary>
        /// Position of the Center of the sprite
        /// </summary>
        public Vector2 Position
        {
            get { return Center; }
            set { Center = value; }
        }
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Create a new Sprite with given position and the texture
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="tex"></param>
        public Sprite(Vector2 pos, string tex)
        {
            texture = tex;
            // Without a clip the whole texture is used and Origin is its center, so Position is
            // the sprite's middle.
            clip = ContentHandler.GetTexture2D(texture).Bounds;
            Center = pos;
            Origin = new Vector2(ContentHandler.GetTexture2D(texture).Width * 0.5f, ContentHandler.GetTexture2D(texture).Height * 0.5f);
            rotation = 0;
            color = Color.White;
        }
        /// <summary>
        /// Create a new Sprite with given position and the texture
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="tex"></param>
        public Sprite(Vector2 pos, string tex, Rectangle Clip)
        {
            texture = tex;
            // This constructor does not touch ContentHandler; the texture is first fetched when
            // the sprite is drawn.
            clip = Clip;
            Center = pos;
            // The origin is half the clip, not half the texture, so a sheet frame rotates about
            // its own middle.
            Origin = new Vector2(Clip.Width * 0.5f, Clip.Height * 0.5f);
            rotation = 0;
            color = Color.White;
        }

        /// <summary>
        /// Create a new Sprite with given position, the texture and a center.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="tex"></param>
        /// <param name="origin"></param>
        public Sprite(Vector2 pos, string tex, Vector2 origin)
        {
            texture = tex;
            clip = ContentHandler.GetTexture2D(texture).Bounds;
            Center = pos;
            // Origin is taken in unscaled pixels from the clip's top-left corner.
            Origin = origin;
            rotation = 0;
            color = Color.White;
        }
        /// <summary>
        /// Create a new Sprite with given position, the texture and a center.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="tex"></param>
        /// <param name="origin"></param>
        public Sprite(Vector2 pos, string tex, Vector2 origin, Rectangle Clip)
        {
            texture = tex;
            clip = Clip;
            Center = pos;
            Origin = origin;
            rotation = 0;
            color = Color.White;
        }



        public void Update(GameTime gameTime)
        {
            float width = ContentHandler.GetTexture2D(texture).Width;
            float height = ContentHandler.GetTexture2D(texture).Height;
        }
        /// <summary>
        /// Current rotation in radians
        /// </summary>
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }
        /// <summary>
        /// Clip of the spritesheet
        /// </summary>
        public Rectangle ClipRect
        {
            get { return clip; }
            set { clip = value; }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
             spriteBatch.Draw(ContentHandler.GetTexture2D(texture), Center, clip, color, rotation, Origin, Scale, SpriteEffects.None, 0f);
        }
        /// <summary>
        /// Draw the sprite with layer. Layer starts from 0.0f and goes to 1.0f
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="layer"></param>
        public void Draw(SpriteBatch spriteBatch, float layer)
        {

                spriteBatch.Draw(ContentHandler.GetTexture2D(texture), Center, clip, color, rotation, Origin, Scale, SpriteEffects.None, layer);


        }
        /// <summary>
        /// Draw the sprite with the given color
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="spritecolor"></param>
        public void Draw(SpriteBatch spriteBatch, Color spritecolor)
        {

             spriteBatch.Draw(ContentHandler.GetTexture2D(texture), Center, clip, spritecolor, rotation, Origin, Scale, SpriteEffects.None, 0f);


        }
        public void Draw(SpriteBatch spriteBatch, Color spritecolor, float layer)
        {

            spriteBatch.Draw(ContentHandler.GetTexture2D(texture), Center, clip, spritecolor, rotation, Origin, Scale, SpriteEffects.None, layer);


        }

        public void Draw(SpriteBatch spriteBatch, string text, Color spritecolor, Color textColor)
        {

            spriteBatch.Draw(ContentHandler.GetTexture2D(texture), Center, clip, spritecolor, rotation, Origin, Scale, SpriteEffects.None, 0f);
            // Half the measured size centres the text on Center; the origin is applied before the
            // 1.25 scale, so the text stays centred.
            Vector2 textorigin = ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet_fat_w_outline").MeasureString(text) / 2;
            spriteBatch.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet_fat_w_outline"), text, Center, textColor, 0, textorigin, 1.25f, SpriteEffects.None, 0);

        }
        
        
    }
}
