/*
 * Runs the level-complete screen: it records a finished run in a leaderboard XML file in isolated
 * storage, then animates the run's stats, a counting total and up to three stars before switching
 * game state on a button or Back press. The flow is Init, which resets the screen and reads the
 * file and this level's best values, then SortScores with the run's ScoreObject, which rates it in
 * stars, updates the best values, unlocks the next level and writes the file, then Update and Draw
 * every frame. All state is static and shared, so Init(int) must run before SortScores, and the
 * positions and counters that Update moves are what Draw renders. Update is split by the
 * Transition flag: while it is true, things slide in and the reveal steps forward; while it is
 * false, they slide out for ten frames, then the screen resets and hands newgamestate and newigs
 * back through its ref parameters.
 */
using System;
using System.IO.IsolatedStorage;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;


namespace Starcrossed
{
    /// <summary>
    /// The screen that comes up after you complete a level.  Give the player his stats for his run through.
    /// </summary>
    public static class LevelComplete
    {
        #region Constants

        /// <summary>
        /// Command names that menu.Update returns and that Update's switch compares against; each
        /// is also the key used to fetch that button from the menu.
        /// </summary>
        private const string BackButton          = "back";
        private const string NextLevel           = "next";
        private const string RestartButton       = "restart";

        private const int SKIPMAX                = 15;
        /// <summary>
        /// Highest level a trial game may unlock or advance past; used by UnlockLevel,
        /// LoadNextLevel and the NextLevel case in Update.
        /// </summary>
        public  const int TRIALLEVELCOUNT        = 9;
        #endregion

        #region Fields

        /// <summary>
        /// Line drawn under the stats, set by SortScores to either a new-record notice or the
        /// stored best.
        /// </summary>
        private static string HighScoreString    = "";

        
        /// <summary>
        /// Faded in while the screen is shown and out when leaving for a non-game state; Update
        /// places the title relative to their height.
        /// </summary>
        private static CinematicBars Bars        = new CinematicBars();
        
        /// <summary>
        /// Rebuilt on every Defaults call, so each showing starts with the buttons at their
        /// off-screen transition spots.
        /// </summary>
        private static MenuButtonManager menu;
        
        //Button Position Constants
        private static Vector2 BackToMenuButtonPosition      = new Vector2(Camera.ScreenCenter.X - 128, Camera.ScreenHeight - 64);
        /// <summary>
        /// Resting spots are 128 pixels apart, 64 pixels above the bottom edge, with restart at the
        /// screen's horizontal center.
        /// </summary>
        private static Vector2 RestartButtonPosition         = new Vector2(Camera.ScreenCenter.X, Camera.ScreenHeight - 64);
        private static Vector2 NextLevelButtonPosition       = new Vector2(Camera.ScreenCenter.X + 128, Camera.ScreenHeight - 64);

        /// <summary>
        /// Off-screen spots: back sits 64 pixels past the left edge, restart 64 below the bottom
        /// and next 64 past the right edge, so each button slides in from its own side.
        /// </summary>
        private static Vector2 BackToMenuButtonTransitionPosition   = new Vector2(0 - 64, Camera.ScreenHeight - 64);
        private static Vector2 RestartButtonTransitionPosition      = new Vector2(Camera.ScreenCenter.X, Camera.ScreenHeight + 64);
        private static Vector2 NextLevelButtonTransitionPosition    = new Vector2(Camera.ScreenWidth + 64, Camera.ScreenHeight - 64);

        //Number Positions
        private static Vector2 paragraph         = new Vector2(215, 0);

        /// <summary>
        /// Resting spots of the stat labels; their values are drawn at these plus paragraph, 215
        /// pixels to the right.
        /// </summary>
        private static Vector2 scorepos          = new Vector2(260, 60);
        private static Vector2 timepos           = new Vector2(260, 90);
        private static Vector2 timebonuspos      = new Vector2(260, 120);
        private static Vector2 totalpos          = new Vector2(260, 165);
        
        private static Vector2 highscorepos      = new Vector2(260, 315);

        //Transition Number Position
        private static Vector2 scoretransitionpos        = scorepos - new Vector2(600, 0);
        /// <summary>
        /// Each stat's off-screen spot is 600 pixels left of its resting spot; the score line, for
        /// example, goes between x 260 and x -340.
        /// </summary>
        private static Vector2 timetransitionpos         = timepos - new Vector2(600, 0);
        private static Vector2 timebonustransitionpos    = timebonuspos - new Vector2(600, 0);
        private static Vector2 totaltransitionpos        = totalpos - new Vector2(600, 0);
        private static Vector2 highscoretransitionpos    = highscorepos - new Vector2(600, 0);

        //Varibles to start number at the Transition position
        private static Vector2 currentscorepos           = scoretransitionpos;
        /// <summary>
        /// These current positions are what Draw uses; Update lerps them toward the resting or the
        /// transition spots and snaps them back when the screen resets.
        /// </summary>
        private static Vector2 currentTimepos            = timetransitionpos;
        private static Vector2 currentTimebonuspos       = timebonustransitionpos;
        private static Vector2 currentTotalpos           = totaltransitionpos;
        private static Vector2 currenthighscorepos       = highscoretransitionpos;

        //Used to animate and count up the total
        private static int totalalpha            = 0;
        /// <summary>
        /// totalalpha fades the total in; totalcounter is the value shown while the total counts
        /// up.
        /// </summary>
        private static int totalcounter          = 0;


        /// <summary>
        /// Holds the drawn total text so Draw can render it without building a new string each
        /// frame.
        /// </summary>
        private static StringBuilder totalstring = new StringBuilder();

        /// <summary>
        /// The setter rebuilds totalstring only when the value changes, so assigning the same total
        /// again each frame costs nothing.
        /// </summary>
        private static int TotalCounter
        {
            get { return totalcounter; }
            set 
            {
                if (value != totalcounter)
                {
                    totalcounter = value;
                    totalstring.Clear();
                    totalstring.Concat(totalcounter);
                }
            }
        }
        
        /// <summary>
        /// Frame counter for the star reveal, -1 until the total has faded in; star i locks in when
        /// it reaches (88 / 3) * i, which is frames 0, 29 and 58, and it stops at 89.
        /// </summary>
        private static int startimecounter       = -1;
        /// <summary>
        /// Also sets the count-up length: the total climbs over 88 - 29 = 59 frames.
        /// </summary>
        private static int startimemax           = 88;

        /// <summary>
        /// Frames held after the reveal ends before finished is set; it counts up to highscoremax.
        /// </summary>
        private static int highscorecounter      = 0;

        /// <summary>
        /// The level this screen reports on; set only by Init(int), and used by SaveScores and to
        /// pick the level to unlock.
        /// </summary>
        private static int LevelNumber;
        
        private static string titletext          = "Level Complete";
        /// <summary>
        /// Half the title's measured size, so the title is drawn centered on titleposition.
        /// </summary>
        private static Vector2 titleorigin       = ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet").MeasureString(titletext) * 0.5f;
        /// <summary>
        /// Starts above the screen by the full bar height, so it enters with the bars.
        /// </summary>
        private static Vector2 titleposition     = new Vector2(Camera.ScreenCenter.X, 0 - Bars.MaxBarHeight);

        /// <summary>
        /// Set once the reveal and the hold after it have run; from then Update snaps the stats in
        /// faster and shows the total fully opaque.
        /// </summary>
        private static bool finished             = false;

        private static bool Transition            = true;    //True while the screen is shown, false while transitioning out to the next state


        /// <summary>
        /// Counts frames of the outgoing transition; at transitiontimermax (10) the new state is
        /// handed back.
        /// </summary>
        private static int transitiontimer = 0;
        private const int transitiontimermax = 10;

        private static ScoreObject MyData;   //A structure to hold the players score and time.
        
        private static GameState newgamestate;        //New game state to change to after this is completed.
        private static InGameState newigs;            //New in game state to change to for when we play this level again.

        public static int HighScore;                  //The players high score this level
        /// <summary>
        /// Only ever raised by CalculateStars, so a weaker run keeps the stored best.
        /// </summary>
        private static int MostStars;                 //The most stars the player has received.
        private static int skipcounter           = 0;

        /// <summary>
        /// Stars earned by the current run, 1 to 4 from CalculateStars; only the first three have
        /// sprites.
        /// </summary>
        private static int starcount             = 0;
        private static List<Sprite> Stars;
        private static Sprite RedStar;
        /// <summary>
        /// Decides whether the high score line slides in early with the stats or waits for the ding
        /// at the end.
        /// </summary>
        private static bool Newhighscore    = false;

        /// <summary>
        /// Number of frames held after the reveal before the screen counts as finished.
        /// </summary>
        private const int highscoremax           = 18;
        #endregion
        #region XML Document

        /// <summary>
        /// In-memory copy of Leaderboard.xml: a Levels root holding one Level element per level,
        /// each with a Number attribute and HighScore, Stars and Locked children; every load, save
        /// and lookup here goes through it.
        /// </summary>
        static XDocument document = null;
        #endregion

        #region Properties
        #endregion

        #region Methods

        /// <summary>
        /// Generates a new level. This is the primary Init Method to use when initializing this Screen
        /// </summary>
        /// <param name="levelNum">The level number we are trying to initialize</param>
        public static void Init(int levelNum)
        {
            // Order matters: LoadScores searches document, so LoadDocument has to run before it.
            Defaults();
            LevelNumber = levelNum;
            LoadDocument();
            LoadScores(levelNum);
        }

        /// <summary>
        /// Resets the screen and loads the file without reading any level's best values;
        /// LevelNumber keeps whatever it last held.
        /// </summary>
        public static void Init()
        {
            Defaults();
            LoadDocument();
        }

        /// <summary>
        /// This Function will initialize any defualt variables we have, this is used if we reset the game, or create our classes for the first time.
        /// </summary>
        private static void Defaults()
        {
            // Created only on the first call; later calls keep the same sprite.
            if (RedStar == null)
            {
                RedStar = new Sprite(Vector2.Zero, "Graphics/star_award");
                RedStar.Strech(3);
                RedStar.Position = new Vector2(Camera.ScreenWidth + RedStar.Width, 260);
            }

            Bars.FadeIn = false;
            skipcounter      = SKIPMAX;
            // A fresh manager each time, so buttons start at their transition spots and Update
            // slides them in.
            menu             = new MenuButtonManager();

            menu.AddButton(new MenuButton(new Sprite(BackToMenuButtonTransitionPosition, "Graphics/icons_gamescreens",
                                                   new Vector2(64), 
                                                   new Rectangle(384, 0, 128, 128))),
                                                   BackButton);

            menu.AddButton(new MenuButton(new Sprite(NextLevelButtonTransitionPosition, "Graphics/icons_gamescreens",
                                                   new Vector2(64), 
                                                   new Rectangle(256, 0, 128, 128))),
                                                   NextLevel);

            menu.AddButton(new MenuButton(new Sprite(RestartButtonTransitionPosition,  "Graphics/icons_gamescreens",
                                                   new Vector2(64), 
                                                   new Rectangle(128, 0, 128, 128))),
                                                    RestartButton);

            // Zeroed run data, so Draw has values before SortScores supplies the real run.
            MyData = new ScoreObject(TimeSpan.Zero, 0, 0, 0);

            // Three stars centered on the screen, 90 pixels apart at y 260, at the 1.32 resting
            // scale that Update's shrink settles back to.
            Stars = new List<Sprite>();
            for (int i = 0; i < 3; i++)
            {
                 Stars.Add(new Sprite(new Vector2(Camera.ScreenCenter.X - 90 + i*90, 260), "Graphics/star_award"));
                 Stars[i].Strech(1.32f);
            }

            Transition = true;  //Start with the transition up so the menu items slise in.

            newgamestate = GameState.InGame;
        }

        /// <summary>
        /// Resets all best values that we keep track of. This is only used if we read from a new document.
        /// </summary>
        private static void ResetBest()
        {
            // Called by LoadScores before the lookup, so a level with no record reads as 0 high
            // score and 0 stars.
            HighScore = 0;
            MostStars = 0;
        }

        /// <summary>
        /// This function will reset all the scores for all the levels that the player has played.
        /// Adds back all the levels missing from the xml file.
        /// </summary>
        public static void ResetScores()
        {
            // Strips any Levels root and builds a fresh one in its place; the new root is taken as
            // the document's first node.
            if(document != null)
            {
                var LevelNodes= document.Elements("Levels");
                foreach(var element in LevelNodes)
                    element.Remove();
                document.Add(new XElement("Levels"));
                var Root = document.FirstNode as XElement;
                // Level 0 starts unlocked and every later level up to LevelSelect.LevelCount - 1
                // starts locked, the same layout CreateNewFile writes.
                Root.Add(new XElement("Level",
                 new XAttribute("Number", 0),
                 new XElement("HighScore", 0),
                 new XElement("Stars", 0),
                 new XElement("Locked", false)));

                for (int i = 1; i < LevelSelect.LevelCount; i++)
                {
                  Root.Add(new XElement("Level",
                   new XAttribute("Number", i),
                   new XElement("HighScore", 0),
                   new XElement("Stars", 0),
                   new XElement("Locked", true)));
                }

                // Writes the rebuilt tree, then reads it back from storage, so the in-memory
                // document matches what is on disk.
                SaveDocument();
                LoadDocument();
            }
            else
            {
                // With no document held there is nothing to strip, so a default file is written
                // instead.
                CreateNewFile();
            }
         }

        /// <summary>
        /// Replaces any in-memory document with the contents of Leaderboard.xml; when the file is
        /// absent, CreateNewFile builds and saves a default one.
        /// </summary>
        private static void LoadDocument()
        {
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isolatedStorage.FileExists("Leaderboard.xml"))
                {
                    using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("Leaderboard.xml", System.IO.FileMode.Open, isolatedStorage))
                    {
                        document = XDocument.Load(fileStream);
                    }
                }
                else
                {
                    CreateNewFile();
                }
            }   
        }

        /// <summary>
        /// Does nothing while document is null.
        /// </summary>
        private static void SaveDocument()
        {
            if (document != null)
            {
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // FileMode.Create truncates an existing file, so each save replaces the whole
                    // leaderboard with the current tree, written indented.
                    using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("Leaderboard.xml", System.IO.FileMode.Create, isolatedStorage))
                    {
                        XmlWriterSettings setting = new XmlWriterSettings();
                        setting.Indent = true;
                        using (XmlWriter writer = XmlWriter.Create(fileStream, setting))
                        {
                            document.WriteTo(writer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new file in this directory.  This is used when creating new scores and adding.
        /// </summary>
        public static void CreateNewFile()
        {
            // Builds the default leaderboard and saves it at once; if LevelSelect.LevelCount is 1
            // or less, only level 0 is written.
            document = new XDocument(new XElement("Levels" ));
            document.Root.Add(new XElement("Level",
                 new XAttribute("Number",0),
                 new XElement("HighScore", 0),
                 new XElement("Stars",0),
                 new XElement("Locked", false)));

            for (int i = 1; i < LevelSelect.LevelCount; i++)
            {
                document.Root.Add(new XElement("Level",
                 new XAttribute("Number", i), 
                 new XElement("HighScore", 0),
                 new XElement("Stars", 0),
                 new XElement("Locked", true)));
            }

            SaveDocument();
        }

        /// <summary>
        /// Linear search over every Level element for one whose Number attribute parses to
        /// levelNum; int.Parse throws if an attribute is not a whole number. A match supplies
        /// HighScore and MostStars; no match leaves both at 0.
        /// </summary>
        public static void LoadScores(int levelNum)
        {
            ResetBest();
            var levelRoot = from element in document.Document.Descendants(XName.Get("Level"))
                            select element;
            XElement currentLevel = null;
            foreach(var element in levelRoot)
            {
                if(levelNum == int.Parse(element.Attribute(XName.Get("Number")).Value))
                {
                    currentLevel = element;
                    break;
                }
            }

            if (currentLevel != null)
            {
                HighScore = int.Parse(currentLevel.Element("HighScore").Value);
                MostStars = int.Parse(currentLevel.Element("Stars").Value);
            }
            if(currentLevel == null)
            {
                HighScore  = 0;
                MostStars = 0;
            }

        }

        /// <summary>
        /// Finds this level's element, loading the file first if no document is held. If none
        /// exists, it appends an unlocked one and calls itself once; the inner call finds the new
        /// element and saves, and the outer call then ends because its own currentLevel is still
        /// null.
        /// </summary>
        private static void SaveScores()
        {
            if (document == null)
            {
                LoadDocument();
            }
            var levelRoot = from element in document.Document.Descendants(XName.Get("Level"))
                            select element;
            XElement currentLevel = null;
            foreach (var element in levelRoot)
            {
                if (LevelNumber == int.Parse(element.Attribute(XName.Get("Number")).Value))
                {
                    currentLevel = element;
                    break;
                }
            }
            if (currentLevel == null)
            {
                XElement Root = document.Element("Levels");
                Root.Add(new XElement("Level",
                 new XAttribute("Number", LevelNumber),
                 new XElement("HighScore", 0),
                 new XElement("Stars", 0),
                 new XElement("Locked", false)));
                SaveScores();
            }

            if (currentLevel != null)
            {
                // Removes every child of each element whose Number matches, then writes HighScore,
                // MostStars and Locked=false onto the element found above, so saving a level's
                // score also marks that level unlocked.
                var elementRoot = from element in document.Elements("Levels").Elements("Level")
                                  where element.Attribute("Number").Value == LevelNumber.ToString()
                                  select element;
                foreach (var element in elementRoot)
                {
                    element.Descendants().Remove();
                }
                currentLevel.Add(new XElement("HighScore", HighScore));
                currentLevel.Add(new XElement("Stars", MostStars));
                currentLevel.Add(new XElement("Locked", false));
                SaveDocument();
            }
        }

        /// <summary>
        /// This method forces the player to complete all the levels and purchase the full version. This is only used if the playe is playing the trial version.
        /// </summary>
        private static void ForceLevelSelect()
        {
            // Used when a trial player presses next on level TRIALLEVELCOUNT: it sends them to the
            // ProtoPlayGameEnd state instead of the next level and starts the outgoing transition.
            newgamestate = GameState.ProtoPlayGameEnd; 
            newigs       = InGameState.GameStart;
            Transition   = false;
        }

        /// <summary>
        /// Saves the players data to the most recent level he played.
        /// </summary>
        /// <param name="playerdata">A struct that has the players score and time information for him to pull out.</param>
        public static void SortScores(ScoreObject playerdata)
        {
            // Stores the run for Draw, rates it, then compares it with the best loaded by
            // Init(int); a tie is not a new high score. It then unlocks the next level and saves
            // this one, so Init(int) must have set LevelNumber and loaded the best values first.
            MyData = playerdata;
            CalculateStars(playerdata.FinalScore);
            if (playerdata.FinalScore > HighScore)
            {
                HighScore = playerdata.FinalScore;
                HighScoreString = "NEW HIGH SCORE!";
                Newhighscore = true;
            }
            else
            {
                HighScoreString = "High Score:  " + HighScore;
                Newhighscore = false;
            }
            UnlockLevel(LevelNumber + 1);
            SaveScores();
        }

        /// <summary>
        /// Callback for Guide.BeginShowMessageBox; EndShowMessageBox gives the index of the chosen
        /// button, or null if the box was dismissed, and only the first button, index 0, opens the
        /// Marketplace.
        /// </summary>
        public static void PromptPurchase(IAsyncResult ar)
        {
            int? result = Guide.EndShowMessageBox(ar);

            if (result.HasValue)
                if (result == 0)
                    Guide.ShowMarketplace(PlayerIndex.One);
        }

        /// <summary>
        /// Fun little function to caclulate stars the players score will earn them.
        /// </summary>
        /// <param name="finalscore"></param>
        private static void CalculateStars(int finalscore)
        {
            // Every run earns one star, plus one for each of Level.Ranks[0], [1] and [2] it
            // reaches; with ranks of 1000, 2000 and 3000, a score of 2500 gives 1 + 1 + 1 = 3.
            starcount = 1;
            
            if (finalscore >= Level.Ranks[0])
                starcount++;
            if (finalscore >= Level.Ranks[1])
                starcount++;
            if (finalscore >= Level.Ranks[2])
                starcount++;

            if (starcount > MostStars)
                MostStars = starcount;
        }

        /// <summary>
        /// In a trial game, levels past TRIALLEVELCOUNT are never unlocked. The Level element with
        /// a matching Number is looked up and nothing changes if there is none; the file is written
        /// only when Locked held the text "true", which is how an XElement writes the bool true.
        /// </summary>
        public static void UnlockLevel(int lvlnum)
        {
            if (Game1.TRIAL && lvlnum > TRIALLEVELCOUNT)
                return;

            if (document == null)
            {
                LoadDocument();
            }
            var levelRoot = from element in document.Document.Descendants(XName.Get("Level"))
                            select element;
            XElement currentLevel = null;
            foreach (var element in levelRoot)
            {
                if (lvlnum == int.Parse(element.Attribute(XName.Get("Number")).Value))
                {
                    currentLevel = element;
                    break;
                }
            }
            if (currentLevel == null)
            {
                return;
            }
            if (currentLevel != null)
            {

                var IsLocked = currentLevel.Element(XName.Get("Locked"));
                if (IsLocked.Value == "true")
                {
                    IsLocked.Value = "false";
                    SaveDocument();
                }
            }
        }


        /// <summary>
        /// The long winded update method that handles every aspect of the players time and soce after he conpletes the level.
        /// Also takes care of moving the menu items in and out of screen.
        /// </summary>
        public static void Update(ref GameState gamestate, ref InGameState igs)
        {
            // Bars animate every frame, whichever way the screen is moving.
            Bars.Update();

            
            // Only the first starcount stars animate, and each rests at 1.32 until the lock-in
            // step below stretches it to 3.
            for (int i = 0; i < Stars.Count; i++)
            {
                if (starcount > i)
                {
                    //The sparkle stuff checks. First it sees if the stars are squished down to a certain level,
                    //If they are, we let the small size emit the sparkels and we change it.
                    //You cant emit particles from a sqished star.
                    if (Stars[i].Scale.X > 1.32f)
                    {
                        // Shrinks by .62 a frame from the lock-in scale: 3, 2.38, 1.76, 1.14; at
                        // 1.14 the else branch fires sparkles once and settles the star at 1.32,
                        // after which neither branch fires them again.
                        Stars[i].Strech(Stars[i].Scale.X - .62f);
                    }
                    else
                    {
                        if (Stars[i].Scale.X < 1.32f)
                            ParticleEffect.CreateStarSparkles( Stars[i].Center, 1);
                        Stars[i].Strech( 1.32f);
                    }
                    
                    //Play audio depending on which star is locking in.
                    if (startimecounter == (startimemax / 3) * i)
                    {

                        // Star i locks in on the frame startimecounter equals 29 * i (88 / 3 is
                        // 29), stretching to 3 to start the shrink above.
                        if(i != 3)
                        Stars[i].Strech(3);

                        if (i == 0)
                        {
                            // The fanfare is picked once, with the first star, from the star count
                            // capped at 3, so a four-star run plays the three-star fanfare.
                            int starsincreased = Math.Min(starcount, 3);
                            AudioHandler.PlaySoundEffectInstance("Sounds/levelcompletefanfare_" + starsincreased);
                        }
                    }                    
                }
            }

            // The cases only set the target state and clear Transition; the actual switch happens
            // later, in the outgoing branch.
            string command = menu.Update();
            switch (command)
            {
                
                case NextLevel:
                    if (Game1.TRIAL)
                    {
                        // A trial game at its last allowed level goes to ProtoPlayGameEnd instead
                        // of loading another level.
                        if(LevelNumber == TRIALLEVELCOUNT)
                        {
                            ForceLevelSelect();
                            break;
                        }
                    }
                     LoadNextLevel();
                    break;
                // Restart replays the level from GameStart; back goes to level select without
                // setting newigs, so igs later receives whatever newigs last held.
                case RestartButton:
                   newgamestate = GameState.InGame;
                   newigs = InGameState.GameStart;
                   Transition = false;
                   break;
                case BackButton:
                   newgamestate = GameState.LevelSelect;
                   Transition = false;
                   break;
            }


            if (Transition == true)
            {
                // Taps and the Back button are read only while the screen is shown, so input
                // during the outgoing slide is ignored; taps reach the menu after its Update has
                // already run this frame.
                HandleTouchInput();
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                {
                    Transition = false;
                    newgamestate = GameState.LevelSelect;
                    AudioHandler.PlaySoundEffect("Sounds/backbutton");
                }
            }
            if(Transition == true)
            {
                Bars.FadeIn = true;
                skipcounter --;

                // The title rides with the bars: at full bar height it sits at half of
                // MaxBarHeight, and at zero height it is half a bar above the screen.
                titleposition = new Vector2(Camera.ScreenCenter.X, Bars.MaxBarHeight * .5f - (Bars.MaxBarHeight - Bars.BarHeight));

                // Each frame closes half the gap to the resting spot, so after seven frames a
                // button is within about 1% of it.
                menu.GetButton(BackButton).Position = Vector2.Lerp(menu.GetButton(BackButton).Position, BackToMenuButtonPosition, .5f);
                menu.GetButton(NextLevel).Position = Vector2.Lerp(menu.GetButton(NextLevel).Position, NextLevelButtonPosition, .5f);
                menu.GetButton(RestartButton).Position = Vector2.Lerp(menu.GetButton(RestartButton).Position, RestartButtonPosition, .5f);

               //Update stat and total positions

               if(finished == false)
               {
                   // Score and total slide first with a .3 lerp; time starts once the score is
                   // within 60 pixels, and the time bonus once the time is. From 600 pixels out, a
                   // .3 lerp leaves 420, 294, 206, 144, 101, 71, then 49, so each line waits about
                   // seven frames for the one before it.
                   currentscorepos  = Vector2.Lerp(currentscorepos,  scorepos,  .3f);
                   currentTotalpos  = Vector2.Lerp(currentTotalpos,  totalpos,  .3f);
                 
                   if(MathHelper.Distance(currentscorepos.X, scorepos.X) < 60)
                   currentTimepos   = Vector2.Lerp(currentTimepos,   timepos,   .3f);
                 
                   if(MathHelper.Distance(currentTimepos.X, timepos.X) < 60)
                   currentTimebonuspos = Vector2.Lerp(currentTimebonuspos, timebonuspos, .3f);

                   if(MathHelper.Distance(currentTimebonuspos.X, timebonuspos.X) < 60)
                   {
                       // The total fades in 9 a frame and reaches 252 after 28 frames, the first
                       // value above 250, which starts the count-up below.
                       if (totalalpha < 255)
                           totalalpha += 9;

                       // A new high score notice is not slid in here; it arrives once finished is
                       // set, together with the ding.
                       if(Newhighscore == false)
                          currenthighscorepos = Vector2.Lerp(currenthighscorepos, highscorepos, .3f);
                   }


                   //Animate the number count ups
                   if (totalalpha > 250)
                   {
                       // For example, a 5900 total climbs 100 a frame and lands in 59 frames,
                       // while a total of 30 climbs 1 a frame and takes 30.
                       if (TotalCounter < MyData.FinalScore)
                       {
                           //Counting up by a fraction of our total score divided into the counting time.
                           //This will count up the score in the same approximate time each time.  
                           //MathHelper.Min ensures we wont count over our total score.
                           //Max UpCount makes sure we will always count by at least one.
                           TotalCounter = Math.Min(TotalCounter + Math.Max((MyData.FinalScore / (startimemax - (startimemax / 3))), 1), MyData.FinalScore);
                       }

                           // Advances every frame once the total is visible, driving the star
                           // lock-ins here and their drawing in Draw.
                           startimecounter++;
                       if (startimecounter > startimemax)
                       {
                           // Past 88 the counter is pinned at 89; the next 18 frames hold, then
                           // the ding plays for a new high score, the hold counter rewinds and
                           // finished is set. The total is forced to FinalScore in case the
                           // count-up has not landed.
                           startimecounter = startimemax + 1;

                           if (highscorecounter < highscoremax)
                               highscorecounter++;
                           else
                           {
                               if(Newhighscore == true)
                                   AudioHandler.PlaySoundEffect("Sounds/Highscore_ding");
                               highscorecounter = 0;
                               finished = true;
                               
                           }
                            TotalCounter = MyData.FinalScore;
                       }
                   }
               }

               else if (finished == true)
               {
                   // Once finished, every line, including a new high score notice, closes half its
                   // remaining gap a frame, and the total is fully opaque.
                   currentscorepos   = Vector2.Lerp(currentscorepos,   scorepos,   .5f);
                   currentTotalpos   = Vector2.Lerp(currentTotalpos,   totalpos,   .5f);
                   currentTimepos     = Vector2.Lerp(currentTimepos,    timepos,    .5f);
                   currentTimebonuspos = Vector2.Lerp(currentTimebonuspos, timebonuspos, .5f);
                   currenthighscorepos = Vector2.Lerp(currenthighscorepos, highscorepos, .5f);

                   totalalpha = 255;
               }
            }

            if(Transition == false)
            {
                // Ten frames pass before the state is handed back through the ref parameters;
                // during them everything below slides out.
                if (transitiontimer < transitiontimermax)
                {
                    transitiontimer++;
                }
                else
                { 
                    /*Reset things*/ 
                    Bars.BarHeight = 0;
                    // Restores the start-of-screen values so the next showing begins from the top.
                    titleposition.Y = 0 - Bars.MaxBarHeight;
                    Transition = true;
                    finished = false;
                    skipcounter = SKIPMAX;

                    transitiontimer = 0;
                    // Both ref parameters are overwritten, so igs always receives newigs, even
                    // when leaving for level select.
                    gamestate = newgamestate; 
                    igs = newigs;
                    StopSoundEffectInstances();
                }

                // Leaving for anything but the game fades the bars out and moves the title to half
                // the screen-center x while it follows the shrinking bars; replaying only lifts
                // the title off the top.
                if (newgamestate != GameState.InGame)
                {
                    Bars.FadeIn = false;
                    titleposition = new Vector2(Camera.ScreenCenter.X * .5f, Bars.MaxBarHeight * .5f - (Bars.MaxBarHeight - Bars.BarHeight));
                }
                else
                {
                    titleposition.Y = MathHelper.Lerp(titleposition.Y, 0 - Bars.MaxBarHeight * .5f, .5f);
                }


                // Buttons return to their off-screen spots, closing half the gap each frame.
                menu.GetButton(BackButton).Position = Vector2.Lerp(menu.GetButton(BackButton).Position, BackToMenuButtonTransitionPosition, .5f);
                menu.GetButton(NextLevel).Position = Vector2.Lerp(menu.GetButton(NextLevel).Position, NextLevelButtonTransitionPosition, .5f);
                menu.GetButton(RestartButton).Position = Vector2.Lerp(menu.GetButton(RestartButton).Position, RestartButtonTransitionPosition, .5f);

                currentscorepos   = Vector2.Lerp(currentscorepos,  scoretransitionpos,  .5f);
                currentTimepos    = Vector2.Lerp(currentTimepos,   timetransitionpos,   .5f);
                currentTimebonuspos = Vector2.Lerp(currentTimebonuspos, timebonustransitionpos, .5f);
                // The total leaves more slowly, at .2, than the other lines at .5.
                currentTotalpos   = Vector2.Lerp(currentTotalpos, totaltransitionpos, .2f);
                currenthighscorepos = Vector2.Lerp(currenthighscorepos, highscoretransitionpos, .5f);

                //Reset
                if (currenthighscorepos.X < 0)
                {
                    // The high score line's target is x -340, so from 260 one .5 step reaches -40
                    // and this reset runs on the first outgoing frame, snapping the stats to their
                    // transition spots and rewinding the count-up and reveal counters.
                    currentscorepos    = scoretransitionpos;
                    currentTimepos     = timetransitionpos;
                    currentTimebonuspos = timebonustransitionpos;
                    currentTotalpos    = totaltransitionpos;
                    currenthighscorepos = highscoretransitionpos;

                    TotalCounter    = 0;
                    totalalpha      = 0;
                    startimecounter  = -1;
                    highscorecounter = 0;
                }

                // The red star and all three award stars are parked off-screen at (-100, -100).
                RedStar.Position = new Vector2(-100, -100);
                for (int i = 0; i < Stars.Count; i++)
                {
                    Stars[i].Position = RedStar.Position;
                }
            }
                   
            
            
        }
        /// <summary>
        /// This function will turn off all the audio that might be relevent for the menu items when we switch to another state.
        /// </summary>
        private static void StopSoundEffectInstances()
        {
            // All three fanfare variants are stopped because Update may have started any one of
            // them.
            AudioHandler.StopSoundEffectInstance("Sounds/levelcompletefanfare_1");
            AudioHandler.StopSoundEffectInstance("Sounds/levelcompletefanfare_2");
            AudioHandler.StopSoundEffectInstance("Sounds/levelcompletefanfare_3");
        }



       

        /// <summary>
        /// Applies the touch to the menu items.
        /// </summary>
        private static void HandleTouchInput()
        {
            // Each tap gesture this frame becomes an integer point passed to the menu, which
            // decides which button, if any, was hit.
            foreach (var gesture in TouchHandler.GestureList)
            {
                if (gesture.GestureType == GestureType.Tap)
                {
                    menu.CheckButtonPress(new Point((int)gesture.Position.X, (int)gesture.Position.Y));
                }
            }
        }

        /// <summary>
        /// Perhaps the most convoluted draw method you have seen.
        /// </summary>
        /// <param name="sb"></param>
        public static void Draw(SpriteBatch sb)
        {

            // Draws the bars, the centered title, the buttons, the stats, then the stars; every
            // position comes from the fields that Update moves.
            Bars.Draw(sb);

            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), titletext, titleposition, Color.White, 0f, titleorigin, 1f, SpriteEffects.None, 1f);

            menu.Draw(sb);

            DrawTextWithShadow(sb, "Score:", currentscorepos, Color.White, .75f );
            DrawTextWithShadow(sb, MyData.ScoreString, (currentscorepos + paragraph), Color.White, .75f );
            DrawTextWithShadow(sb, "Time:", currentTimepos, Color.White, .75f );
            DrawTextWithShadow(sb, MyData.TimeString, (currentTimepos + paragraph), Color.White, .75f );

            // The time string is measured at full scale and scaled by .75 to match its drawn size,
            // so the hundredths start just after it, 9 pixels lower and at half scale.
            Vector2 measure = ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet").MeasureString(MyData.TimeString);

            DrawTextWithShadow(sb, MyData.TimeHundrethsString, (currentTimepos + paragraph + new Vector2(measure.X * .75f,9     ) ) , Color.White, .5f );
            DrawTextWithShadow(sb, "Time Bonus:", currentTimebonuspos, Color.White, .75f );
            DrawTextWithShadow(sb, MyData.TimeBonusString, (currentTimebonuspos + paragraph), Color.White, .75f );

            // Label and value share totalalpha so they fade in together; the StringBuilder
            // overload draws totalstring without making a new string.
            DrawTextWithShadow(sb, "Total:", currentTotalpos, Color.FromNonPremultiplied(255, 255, 255, totalalpha), 1);
            DrawTextWithShadow(sb, totalstring, (currentTotalpos + paragraph), Color.FromNonPremultiplied(255, 255, 255, totalalpha), 1);

            DrawTextWithShadow(sb, HighScoreString, currenthighscorepos, Color.White, .75f);

            //Draw stars
            
            for (int i = 0; i < Stars.Count; i++)
            {
                // A star is drawn only for stars the run earned, and only after startimecounter
                // passes its lock-in frame of 0, 29 or 58.
                if (starcount > i)
                {
                    if (startimecounter > (startimemax / 3) * i && i != 3)
                        Stars[i].Draw(sb, Color.Yellow, 0.2f);
                }
            }

        }

        /// <summary>
        /// The shadow is drawn 4 pixels down and right in a dark purple that takes the text's
        /// alpha, so it fades with the text, and the text is drawn over it.
        /// </summary>
        private static void DrawTextWithShadow(SpriteBatch sb, string text, Vector2 position, Color color, float scale)
        {
            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), text, position + new Vector2(4, 4), Color.FromNonPremultiplied(47, 0, 55, color.A),
                0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
             sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), text, position, color,
                 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Same as the string overload, for StringBuilder text such as the counting total.
        /// </summary>
        private static void DrawTextWithShadow(SpriteBatch sb, StringBuilder text, Vector2 position, Color color, float scale)
        {
            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), text, position + new Vector2(4, 4), Color.FromNonPremultiplied(47, 0, 55, color.A),
                0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
            sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), text, position, color,
                0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }
            //~~~~~~~~~~~~~~
            //|     HELPERS
            //~~~~~~~~~~~~~~

       


        /// <summary>
        /// Loads the next level, when this function is called it adds 1 to the LevelNumber varible and use that to load the
        /// next level
        /// </summary>
        private static void LoadNextLevel()
        {
            // Advances LevelSelect.LevelNumber, not this screen's LevelNumber; a trial game that
            // moves past TRIALLEVELCOUNT goes to ProtoPlayGameEnd instead of starting the level.
            LevelSelect.LevelNumber ++;
       
            if(Game1.TRIAL && LevelSelect.LevelNumber > TRIALLEVELCOUNT)
            {
                newgamestate = GameState.ProtoPlayGameEnd;
            }
            else
            {
                  newgamestate = GameState.InGame;
                  newigs       = InGameState.GameStart; 
            }
            Transition = false;
           
        }
        #endregion
    }
}
