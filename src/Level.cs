using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
    /// <summary>
    /// The Level class contains the data that defines the currently played level
    /// It contains all Asteroids, Coins and Suns and the PlayAreaCircles
    /// </summary>
    public class Level
    {
        /// <summary>
        /// These fields are static, so constructing any Level overwrites the coin count, number,
        /// name, centre, size and bonus time for every instance.
        /// </summary>
        private static int maxcoins = 0;
        private const int chimneytimermax = 10;
        private static int chimneytimer = 0;
        private static int levelNumber;
        private static string levelName;
        private static Vector2 levelcenter;   //The middle coordinate of the level, calculated using the playareacircles
        private static float levelsize;       //The size of the level, calculated using the playareacircles, this is in float because it will be used in distance calculations
        private static TimeSpan bonustime;    //the time limit the player has to complete the level to recieve a time bonus


        private Vector2 startPosition; //Starting position of the astronaut
        private Asteroid startAsteroid;
        private Asteroid endAsteroid;
        private List<Asteroid> asteroids;       //List all all asteroids in the level
        private List<Coin> coins;               //List of all coins in the level
        private List<Sun> suns;                 //List of all suns in the level
        private List<PlayAreaCircle> playareacircles;   //List of all PlayAreaCircles in the level
        private List<CheckPoint> checkpoints;
        private List<TutorialImage> customimages;
        public static List<int> Ranks;
        Indicator EndArrow;

        /// <summary>
        /// Order matters here. CalculateLevelSize reads the centre from CalculateLevelCenter, and
        /// CalculateBonusTime reads the coin count set above. FindHome runs before
        /// FindStartAsteroid, so if the nearest asteroid is the home one, endAsteroid is that same
        /// object, now typed Start.
        /// </summary>
        public Level(int LevelNumber, string LevelName, Vector2 StartPosition, List<Asteroid> Asteroids, List<Coin> Coins, List<Sun> Suns, List<PlayAreaCircle> PlayAreaCircles, List<CheckPoint> CheckPoints, List<TutorialImage> Customimages, List<int> ranks)
        {
            levelNumber = LevelNumber;
            levelName = LevelName;
            startPosition = StartPosition;
            asteroids = Asteroids;
            coins = Coins;
            maxcoins = coins.Count;
            suns = Suns;
            playareacircles = PlayAreaCircles;
            checkpoints = CheckPoints;
            this.customimages = Customimages;
            Ranks = ranks;

            EndArrow = new Indicator();

            CalculateLevelCenter();
            CalculateLevelSize();

            FindHome();
            FindStartAsteroid();
            SetAsteroidsTemperature();
            CalculateBonusTime();

            AerialBonus.Reset(StartPosition);
            Asteroid.ResetAnimation();

        }

        /// <summary>
        /// This level has no asteroids, so endAsteroid and startAsteroid stay null. Update,
        /// DrawTopLayer and EndPosition need both of them.
        /// </summary>
        public Level()
        {
            levelNumber = 0;
            levelName = "";
            startPosition = Vector2.Zero;
            asteroids = new List<Asteroid>();
            coins = new List<Coin>();
            maxcoins = coins.Count;
            suns = new List<Sun>();
            playareacircles = new List<PlayAreaCircle>();
            checkpoints = new List<CheckPoint>();
            Ranks = new List<int>();
            customimages = new List<TutorialImage>();

            EndArrow = new Indicator();

            CalculateLevelCenter();
            CalculateLevelSize();

            FindHome();
            FindStartAsteroid();
            SetAsteroidsTemperature();
            CalculateBonusTime();

            // StartPosition here is Vector2.Zero, because it was set above.
            AerialBonus.Reset(StartPosition);
            Asteroid.ResetAnimation();
        }

        private void SetAsteroidsTemperature() //set all asteroids to the correct temperature using suns
        {
            for (int i = 0; i < asteroids.Count; i++) //loop all asteroids
            {
                if (asteroids[i].Type == AsteroidType.Exploding) //only edit temperature for asteroid type exploding
                {
                    float temperature = 0;
                    for (int j = 0; j < suns.Count; j++) //Loop all suns
                    {
                        //use distance calculations to determine temperature by taking the sun's distance to asteroid into account
                        temperature += (suns[j].Size - Vector2.Distance(asteroids[i].Position, suns[j].Position)) / suns[j].Size;
                    }

                    asteroids[i].SetTemperature(temperature); //set asteroid temperature to calculated temperature
                }
            }
        }

        /// <summary>
        /// Update handler for all entities in the level
        /// Call this before drawing
        /// </summary>
        /// <param name="pos">position of the player used for animation lag</param>
        public void Update(Vector2 pos, InGameState ingamestate)
        {
            //update arrow
            EndArrow.Update(pos, checkpoints, endAsteroid, ingamestate); //update arrow

            //Update animations
            Sun.Animate();
            Coin.Animate();
            Asteroid.Animate();
            if (ingamestate == InGameState.GameEndSuccess)
            {
                Asteroid.AnimateSheep();
            }

            // Ship smoke is spawned every frame during the start phase, or while the player is
            // within 1600 units of the start asteroid. The offset scales with the asteroid.
            if (ingamestate == InGameState.GameStart || Vector2.Distance(pos, startAsteroid.Position) < 1600)
            {
                ParticleEffect.CreateSpaceShipSmoke(startAsteroid.Position + new Vector2(-130, -105) * startAsteroid.Scale);
            }

            if (ingamestate == InGameState.GameStart || Vector2.Distance(pos, endAsteroid.Position) < 1600)
            {
                // Chimney smoke is emitted once every 11 frames. The timer is static, so all
                // levels share it.
                if (chimneytimer < chimneytimermax)
                {
                    chimneytimer++;
                }
                else
                {
                    ParticleEffect.CreateChimneySmoke(endAsteroid.Position + new Vector2(116, -70.5f) * endAsteroid.Scale); //chimney breath
                    chimneytimer = 0;
                }
            }


            // Custom images are updated after everything else, using the same player position.
            for (int i = 0; i < customimages.Count(); i++)
            {
                customimages[i].Update(pos, ingamestate);
            }
        }


        /// <summary>
        /// Draw call that handles drawing all entities in the level
        /// Call this after you call SpriteBatch.Begin
        /// Call this before drawing the Player
        /// </summary>
        /// <param name="spritebatch">the spritebatch it should draw on</param>
        public void Draw(SpriteBatch spritebatch)
        {
        
            //Draw all asteroids first, these are drawn in the back
            for (int i = 0; i < asteroids.Count; i++)
            {
                asteroids[i].Draw(spritebatch);
            }
            //Draw all coins, these are drawn in the back
            for (int i = 0; i < coins.Count; i++)
            {
                coins[i].Draw(spritebatch);
            }

            //Draw all suns
            for (int i = 0; i < suns.Count; i++)
            {
                suns[i].Draw(spritebatch);
            }
            // This runs after all the suns have been drawn in this frame.
            Sun.ResetDrawOrder(); //make the sizes of the suns respect the ones that are higher

            for (int i = 0; i < customimages.Count(); i++)
            {
                customimages[i].Draw(spritebatch);
            }
        }

        public void DrawLights(SpriteBatch spritebatch)
        {
            LightManager.Draw(spritebatch, asteroids);
        }

        public void DrawTopLayer(SpriteBatch spritebatch)
        {
            endAsteroid.DrawTopLayer(spritebatch);
        }

        public void DrawHUDLayer(SpriteBatch spritebatch)
        {
            EndArrow.Draw(spritebatch);
        }

        public List<Asteroid> Asteroids
        {
            get { return asteroids; }
        }
        public List<Coin> Coins
        {
            get { return coins; }
        }

        public static int MaxCoins
        {
            get { return maxcoins; }
        }

        public static int LevelNumber
        {
            get { return levelNumber; }
        }
        public int GetLevelNumber
        {
            get { return levelNumber; }
        }


        public static string LevelName
        {
            get { return levelName; }
        }

        public static TimeSpan BonusTime
        {
            get { return bonustime; }
        }

        /// <summary>
        /// The bonus time is half the coin count in seconds, using integer division. For example,
        /// 250 coins give 2 min 5 s, 5 coins give 2 s, and 0 coins give zero.
        /// </summary>
        private static void CalculateBonusTime()
        {
            int seconds = 0;
            int minutes = 0;
            int calc = (MaxCoins / 2);
            // The loop stops at 60 or below, so exactly 60 remaining seconds are passed to
            // TimeSpan as seconds, which still gives one minute.
            while (calc > 60) { calc -= 60; minutes++; }
            seconds = calc;
            bonustime = new TimeSpan(0, minutes, seconds);
        }


        public List<Sun> Suns
        {
            get { return suns; }
        }

        public List<PlayAreaCircle> PlayAreaCircles
        {
            get { return playareacircles; }
        }

        public Vector2 StartPosition
        {
            get { return startPosition; }
        }
        public Vector2 EndPosition
        {
            get { return endAsteroid.Position; }
        }

        public float LevelSize
        {
            get { return levelsize; }
        }

        /// <summary>
        /// The level size is twice the farthest circle's distance from the centre, plus that
        /// circle's Size. A farthest circle 1000 away with Size 300 gives 2300. With no circles the
        /// result is -3.
        /// </summary>
        private void CalculateLevelSize()
        {
            float distance = -1;
            float circleSize = -1;
            for (int i = 0; i < playareacircles.Count; i++)
            {
                float temp = Vector2.Distance(playareacircles[i].Position, levelcenter);
                if (distance < temp)
                {
                    distance = temp;
                    circleSize = playareacircles[i].Size;
                }
            }

            levelsize = distance * 2 + circleSize;
        }

        /// <summary>
        /// This is the average of all circle positions, or zero when there are no circles. The
        /// first branch is the same as adding to zero.
        /// </summary>
        private void CalculateLevelCenter()
        {
            Vector2 pos = Vector2.Zero;
            for (int i = 0; i < playareacircles.Count; i++)
            {
                if (i == 0)
                {
                    pos = playareacircles[i].Position;
                }
                else
                {
                    pos += playareacircles[i].Position;
                }
            }

            if (playareacircles.Count > 0)
            {
                pos /= playareacircles.Count;
            }
            
            levelcenter = pos;
        }

        public Vector2 LevelCenter
        {
            get { return levelcenter; }
        }

        /// <summary>
        /// The first Home asteroid in list order becomes the end asteroid. If there is none,
        /// endAsteroid stays null.
        /// </summary>
        private void FindHome()
        {
            for (int i = 0; i < asteroids.Count; i++)
            {
                if (asteroids[i].Type == AsteroidType.Home)
                {
                    endAsteroid = asteroids[i];
                    return;
                }
            }
        }

        /// <summary>
        /// The asteroid nearest the start position becomes the Start asteroid, and its type is
        /// overwritten. On a tie, the earliest one in the list wins.
        /// </summary>
        private void FindStartAsteroid()
        {
            float smallestNumber = -1;
            int ID = -1;
            for (int i = 0; i < asteroids.Count; i++)
            {
                float val = Vector2.Distance(startPosition, asteroids[i].Position);
                if (smallestNumber > val || smallestNumber == -1) { smallestNumber = val; ID = i; }
            }
            if (ID == -1) return; //a level without asteroids has no start asteroid
            asteroids[ID].Type = AsteroidType.Start;
            startAsteroid = asteroids[ID];
        }
    }
}
