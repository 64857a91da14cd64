/*
 * Keeps the running score, a coin combo multiplier and the pulsing score display. Add scales
 * points by the multiplier, raises the multiplier by one up to 10 and rearms a 30-update expiry
 * counter. Update counts that counter down and, when it runs out, puts the multiplier and the
 * jingle state back to their starting values. Every score change goes through the TotalScore
 * setter, which rebuilds the cached text and its centre origin, so the draw methods only read
 * them. Init should run before the first Add; until then the steps table is all zeros.
 */
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
    class Score
    {
        private const float scorescale = 1f;
        private const float maxscorescale = 1.5f;
        private const int multipliermax = 10;

        //How long before the score multiplier expires
        private const int multiplierexpirationtime = 30;

        private Vector2 origin = Vector2.Zero;
        /// <summary>
        /// Holds the score text so every draw reuses one buffer; its capacity and its maximum are
        /// both 10 characters.
        /// </summary>
        private StringBuilder totalscorestring = new StringBuilder(10,10);

        private int totalscore;
        private int CoinsCollected;
        private int multiplier = 1;
        private int multiplierexpirationcounter;
        private float currentscorescale = 1f;

        private const float step = 1f / 6f;
        private const float halfstep = step / 2f;

        public int TotalScore
        {
            get { return totalscore; }
            // Rebuilds the text and sets origin to half its measured size in the fontsheet font,
            // so each += in the add methods keeps the drawn score centred.
            set 
            { 
                totalscore = value;

                //Clear the StringBuilder
                totalscorestring.Clear();
                //Concat the new score onto the StringBuilder
                totalscorestring.Concat(totalscore);
                //Calculate the origin(centerpoint) of it on the font used.
                origin = ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet").MeasureString(totalscorestring) / 2f;
            }
        }

        public void Init()
        {
            TotalScore = 0;
            CoinsCollected = 0;
            multiplier = 1;
            multiplierexpirationcounter = 0;
            // Fills the step table: steps[i] = i * halfstep, so it runs 0, 1/12, 2/12 and up to
            // 9/12 = 0.75 at index 9.
            float s = 0;
            steps[0] = 0;
            for (int i = 1; i < steps.Length; i++)
            {
                s += halfstep;
                steps[i] = s;
            }
        }

        public void AddWithoutMultiplier(int add, Vector2 Position)
        {
            TotalScore += add;

            CoinsCollected++;

            // Starts the pop effect; Update eases the scale back toward 1 by 10% of the gap each
            // call, e.g. 1.5, 1.45, 1.405.
            currentscorescale = maxscorescale;

            ScreenTextManager.Add(Position - new Vector2(0, 64), "+" + add.ToString(), Color.Yellow,2f);
        }

        public void AddJumpBonus(int add, Vector2 Position)
        {
            TotalScore += add;
            ScreenTextManager.Add(Position - new Vector2(0, 192), "Flight bonus! +" + add.ToString(), Color.Yellow,2f);
        }

        public void AddLandingBonus(int add, Vector2 Position)
        {
            TotalScore += add;
            ScreenTextManager.Add(Position - new Vector2(0, 128), "Landing bonus! +" + add.ToString(), Color.Yellow,2f);
        }

        public void Add(int add, Vector2 Position)
        {
            TotalScore += add * multiplier;

            CoinsCollected++;

            currentscorescale = maxscorescale;

            // Colour and size grow with the multiplier before it is raised. At multiplier 5 the
            // text is halfway from yellow to red and sized 1.5.
            ScreenTextManager.Add(Position - new Vector2(0, 64), "+" + (add * multiplier).ToString(), Color.Lerp(Color.Yellow,Color.Red, multiplier / (float)multipliermax), MathHelper.Lerp(1f,2f,multiplier / (float)multipliermax));

            if (multiplier < multipliermax)
            {
                if (add == 10)
                {
                    // An add of 10 picks the small coin sound, and the third argument climbs with
                    // the multiplier, e.g. multiplier 3 passes steps[2] = 2/12.
                    AudioHandler.PlaySoundEffect("Sounds/coin_get", 1, steps[multiplier - 1], 0);
                }
                else
                {
                    AudioHandler.PlaySoundEffect("Sounds/bigcoin_get");
                }
            }
            else
            {
                if (add == 10)
                {
                    // Once the multiplier is at its cap, the jingle number cycles. Starting from 1
                    // it runs 2, 3, 2, 1, 2, 3, and the direction flag flips each time the number
                    // leaves 2.
                    jingledir = jinglenumber == 2 ? !jingledir : jingledir;
                    jinglenumber = jinglenumber == 2 ? jingledir ? 1 : 3 : 2;
                    AudioHandler.PlaySoundEffect("Sounds/multiplierjingle_" + jinglenumber);
                }
                else
                {
                    AudioHandler.PlaySoundEffect("Sounds/bigcoin_get");
                }
            }

            if (multiplier < multipliermax)
            {
                multiplier++;
            }

            // Every Add rearms the expiry, so the multiplier survives as long as coins arrive
            // within 30 updates of each other.
            multiplierexpirationcounter = multiplierexpirationtime;
        }

        public void Subtract(int sub)
        {
            TotalScore -= sub;
            // Only the multiplier resets here; the expiry counter keeps its value.
            multiplier=1;
        }

        public int GetCoins { get { return CoinsCollected; } }
        public int GetMultiplier { get { return multiplier; } }

        private int jinglenumber = 1;
        private bool jingledir = true;

        public void Update()
        {
            if (multiplierexpirationcounter > 0)
            {
                multiplierexpirationcounter--;
            }
            else
            {
                // Expiry also resets the jingle cycle to 1, so the next streak that reaches the
                // cap plays the same sequence again.
                multiplier = 1;

                jinglenumber = 1;
                jingledir = true;
            }

            currentscorescale = MathHelper.Lerp(currentscorescale, scorescale, 0.1f);
        }

        private float[] steps = new float[10];

        public void Draw(SpriteBatch sb)
        {
            // The anchor sits 1.55 origin widths in from the right edge and one origin height
            // down. With origin as the pivot, at scale 1 the text ends 0.55 origin widths from the
            // edge and touches the top.
            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), totalscorestring, new Vector2((Camera.ScreenWidth - (origin.X * 1.55f)), origin.Y), Color.White, 0, origin, currentscorescale, SpriteEffects.None, 0f);
        }

        public void DrawWithShadow(SpriteBatch sb)
        {
            // The shadow is the same text offset by 4,4 in a dark colour at depth 0.01, drawn
            // before the white copy.
            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), totalscorestring, new Vector2((Camera.ScreenWidth - (origin.X * 1.55f)), origin.Y) + new Vector2(4, 4), Color.FromNonPremultiplied(47, 0, 55, 255), 0, origin, currentscorescale, SpriteEffects.None, 0.01f);
            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), totalscorestring, new Vector2((Camera.ScreenWidth - (origin.X * 1.55f)), origin.Y), Color.White, 0, origin, currentscorescale, SpriteEffects.None, 0f);
        }
    }
}
