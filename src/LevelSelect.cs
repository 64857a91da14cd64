/*
 * Runs the level select screen as static state. Init reads the level list from content XML,
 * appends padding entries, sorts them and builds one counter sprite per world of ten levels.
 * Begin(level) aims the wheel at that level's world and slot, reads saved results from isolated
 * storage and starts the slide-in transition. Each frame, Update advances whichever transition is
 * active, handles touch input (a tap picks a level, a horizontal drag or flick changes world, a
 * vertical drag spins the wheel) and the back button, and SetButtons lays the icons out on an arc.
 * Init must run before Begin, and Begin before Update or Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO.IsolatedStorage;
using System.Xml.Linq;


namespace Starcrossed
{
    public static class LevelSelect
    {
        /// <summary>
        /// Per-frame lerp factor for easing the drag offset back to zero, scaling the world
        /// counters and moving the angle toward sweepangle.
        /// </summary>
        const float WorldChangeSpeed = 0.25f;

        const int LevelsPerWorld = 10;

        /// <summary>
        /// Padding entries added after the real levels; LevelCount leaves them out, so they are
        /// never given saved scores.
        /// </summary>
        const int FakeLevels = 20;

        /// <summary>
        /// Index of the last world, Levels.Count / 10 - 1 with integer division; for example, 30
        /// real levels plus 20 padding entries gives 4. A final group of fewer than ten does not
        /// add a world.
        /// </summary>
        static int MaxWorlds;

        public static void Init()
        {
            XDocument doc;
            // Every Level element needs a Number attribute and a Name child, otherwise the parse
            // or the .Value read throws and Init fails.
            using (System.IO.Stream stream = TitleContainer.OpenStream("Content\\Levels\\LevelDefinitions.xml"))
            {
                doc = XDocument.Load(stream);
            }

            IEnumerable<XElement> ld = doc.Document.Descendants(XName.Get("Level"));
            int num;
            string name;

            foreach (XElement element in ld)
            {
                num = int.Parse(element.Attribute(XName.Get("Number")).Value);
                name = element.Element(XName.Get("Name")).Value;

                // Real levels start unlocked with a zero score, and their sprites sit off-screen
                // until SetButtons places them.
                Levels.Add
                (
                    new LevelItem
                    (
                        num,
                        name,
                        true,
                        0,
                        new Sprite(new Vector2(-200, -200), "Graphics/level_asteroid", new Vector2(64, 64), new Rectangle(0, 0, 128, 128))
                    )
                );
            }

            // Padding entries are numbered Levels.Count at the moment each is added, so they
            // continue upward from the real entries; every fifth one uses the second sprite row at
            // y 128.
            for(int i = 0; i < FakeLevels; i++)
            {
                Levels.Add
                (
                    new LevelItem
                    (
                        Levels.Count,
                        "",
                        true,
                        0,
                        new Sprite(new Vector2(-200, -200), "Graphics/level_asteroid", new Vector2(64, 64), new Rectangle(0, ((i + 1) % 5 == 0 ? 128 : 0), 128, 128))
                    )
                );
            }


            // SetIconScores looks up saved data for Levels[i] using number i, so sorting puts the
            // entry numbered i at index i when the numbers run from 0 without gaps.
            Levels.Sort(LevelItem.CompareByNumber);

            // The wheel's far limit, -1.25 * pi/2, which is -9pi/8 away from startangle (pi/2).
            // This span is exactly nine slot steps of pi/8.
            endangle = -MathHelper.PiOver2 * 1.25f;

            MaxWorlds = (Levels.Count / LevelsPerWorld) - 1;

            // One counter per world, from 0 to MaxWorlds inclusive, set 32 px apart at half scale;
            // ArrangeCounters moves them again every frame.
            for (int i = 0; i <= MaxWorlds; i++)
            {
                WorldCounters.Add
                (
                    new Sprite
                    (
                        new Vector2(worldcountpos.X + (32 * i), worldcountpos.Y),
                        "Graphics/world_circle",
                        new Rectangle(0, 0, 32, 32)
                    )
                );

                WorldCounters[i].Strech(0.5f, 0.5f);
            }

            SetButtons();
        }

        #region Loading Level Data

        /// <summary>
        /// Loaded and cleared within SetIconScores; both fields stay null the rest of the time.
        /// </summary>
        static XDocument leaderboards = null;

        static IEnumerable<XElement> levelsdata = null;

        /// <summary>
        /// If the file does not exist, nothing is assigned, so leaderboards and levelsdata keep
        /// whatever they held before (null after UnLoadDocument).
        /// </summary>
        private static void LoadDocument()
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isf.FileExists("Leaderboard.xml"))
                {

                    using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream("Leaderboard.xml", System.IO.FileMode.Open, isf))
                    {
                        leaderboards = XDocument.Load(isfs);
                    }
                }
            }

            if (leaderboards != null)
            {
                levelsdata = leaderboards.Document.Descendants(XName.Get("Level"));
            }
        }

        private static void UnLoadDocument()
        {
            leaderboards = null;
            levelsdata = null;
        }

        /// <summary>
        /// Returns the first matching element whose Locked value is exactly "true" or "false"; any
        /// other value skips to later elements. A level with no decisive entry counts as locked.
        /// Requires levelsdata to be non-null.
        /// </summary>
        private static bool isLocked(int lvlnum)
        {
            foreach (XElement element in levelsdata)
            {
                if (lvlnum == int.Parse(element.Attribute(XName.Get("Number")).Value))
                {
                    if (element.Element("Locked").Value == "true")
                    {
                        return true;
                    }
                    else if (element.Element("Locked").Value == "false")
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the first element whose number matches; returns 0 when none matches, and throws if
        /// the matching element has no Stars child.
        /// </summary>
        private static int GetStarCount(int lvlnum)
        {
            foreach (XElement element in levelsdata)
            {
                if (lvlnum == int.Parse(element.Attribute(XName.Get("Number")).Value))
                {
                    return int.Parse(element.Element("Stars").Value);
                }
            }

            return 0;
        }

        /// <summary>
        /// Same lookup as GetStarCount, reading the HighScore child and returning 0 when no element
        /// matches.
        /// </summary>
        private static int GetHighScore(int lvlnum)
        {
            
            foreach (XElement element in levelsdata)
            {
                if (lvlnum == int.Parse(element.Attribute(XName.Get("Number")).Value))
                {
                    return int.Parse(element.Element("HighScore").Value);
                }
            }

            return 0;
        }

        #endregion

        #region Level Select Wheel

        
        /// <summary>
        /// Current wheel rotation in radians. It eases toward targetangle during the start
        /// transition and toward sweepangle after that.
        /// </summary>
        static float angle = 0.0f;
        static float startangle = MathHelper.PiOver2;
        static float endangle = 0.0f;
        
        /// <summary>
        /// Angle that brings the level passed to Begin to the right of the wheel's hub; set in
        /// Begin before BeginStartTransition reads it.
        /// </summary>
        static float targetangle;

        /// <summary>
        /// World offset, always -(WorldDistance * WorldNumber).
        /// </summary>
        static Vector2 BasePosition = Vector2.Zero;
        /// <summary>
        /// Live horizontal drag offset; it eases back to zero once no finger is down.
        /// </summary>
        static Vector2 DragPosition = Vector2.Zero;
        /// <summary>
        /// Horizontal spacing between the wheels of neighbouring worlds; half of it (416 px) is the
        /// drag distance needed to switch world.
        /// </summary>
        static Vector2 WorldDistance = new Vector2(832, 0.0f);

        /// <summary>
        /// Spin velocity in radians per frame, set from vertical drags and clamped to ±0.4; Update
        /// cuts it by 15% each frame.
        /// </summary>
        static float selectwheelamount = 0.0f;

        /// <summary>
        /// The wheel's hub, 150 px left of the screen; icons sit at radius 325 from it.
        /// </summary>
        static Vector2 selectwheelcenter = new Vector2(-150, Camera.ScreenCenter.Y);
        static Vector2 selectitemdistance = new Vector2(0, -325);

        static List<LevelItem> Levels = new List<LevelItem>();

        /// <summary>
        /// Icon alpha from 0 to 255, raised from 0 during the start transition.
        /// </summary>
        static int selectitemalpha = 255;

        /// <summary>
        /// Target of the free spin. Update adds the velocity to it and pulls it back inside
        /// [endangle, startangle].
        /// </summary>
        static float sweepangle = 0.0f;

        static bool endtransition = false;
        
        /// <summary>
        /// Frames left in the outgoing transition; counts down from 20.
        /// </summary>
        static int endtransitiontime = 0;
        const int endtransitionmax = 20;
        const float endtransitionspeed = 0.2f;

        static bool startTransition = false;
        
        /// <summary>
        /// Frames left in the incoming transition; counts down from 50.
        /// </summary>
        static int startTransitiontime = 0;
        const int startTransitionmax = 50;
        const float startTransitionspeed = 0.1f;
        
        /// <summary>
        /// While true, the start transition steers angle to targetangle and Update's free-spin
        /// block is skipped; the first FreeDrag clears it and continues from the current angle.
        /// </summary>
        static bool angletransition = true;

        static Vector2 titleposition = Vector2.Zero;
        static int titlealpha = 255;
        static int trialalpha = 255;
        const float titlefadespeed = 0.1f;

        static Vector2 titleforwardEndDestination = new Vector2(0, -500);
        static Vector2 titlebackwardEndDestination = new Vector2(-Camera.ScreenWidth, 0);
        static Vector2 titlestartposition = new Vector2(-Camera.ScreenWidth + 100, 0);

        static float backgroundscale = 1.0f;
        static Vector2 backgroundpos = Vector2.Zero;

        /// <summary>
        /// State handed back through the ref parameter when the outgoing transition ends.
        /// </summary>
        static GameState endtransitiongamestate;

        static int levelnumber;
        static int WorldNumber = 0;
        /// <summary>
        /// Slot of the requested level within its world, 0 to 9; it picks targetangle and the side
        /// the wheel sweeps in from.
        /// </summary>
        static int ReturnLevel = 0;

        /// <summary>
        /// Starts true. It blocks further flicks and release switches until, with a finger down,
        /// the drag offset is back within 416 px.
        /// </summary>
        static bool ChangedWorld = true;

        public static int LevelNumber
        {
            get
            {
                return levelnumber;
            }
            set
            {
                levelnumber = value;
            }
        }

        /// <summary>
        /// Number of real levels, which is the range SetIconScores fills from saved data.
        /// </summary>
        public static int LevelCount
        {
            get
            {
                return Levels.Count - FakeLevels;
            }
        }

        static List<Sprite> WorldCounters = new List<Sprite>();
        /// <summary>
        /// Anchor for the first counter, just below the bottom edge; the start transition raises
        /// the counters to 90% of screen height.
        /// </summary>
        static Vector2 worldcountpos = new Vector2(Camera.ScreenWidth - 128, Camera.ScreenHeight + 96);

        #endregion

        #region Update Select buttons
        /// <summary>
        /// Groups items in tens, shifting each group by one WorldDistance. Each item gets theta =
        /// angle + (pi/8) * slot, and (0, -325) rotated by theta gives (325 sin theta, -325 cos
        /// theta). For angle pi/2, slot 0 lands 325 px right of the hub and slot 2 at (229.8,
        /// 229.8). Items with a rotated X of zero or less go to (-1000, -1000), which keeps them
        /// off-screen and out of tap tests.
        /// </summary>
        private static void SetButtons()
        {
            Vector2 offset = Vector2.Zero;
            int insideoffset = 0;

            for (int i = 0; i < Levels.Count; i++)
            {
                if (insideoffset == LevelsPerWorld)
                {
                    offset += WorldDistance;
                    insideoffset = 0;
                }

                float theta = (angle + (MathHelper.PiOver4 / 2) * insideoffset);
                Vector2 rotatedDistance = Vector2.Transform(selectitemdistance, Matrix.CreateRotationZ(theta));

                if (rotatedDistance.X > 0)
                {
                    Levels[i].Sprite.Position = BasePosition + offset + DragPosition + selectwheelcenter + rotatedDistance;
                }
                else
                {
                    Levels[i].Sprite.Position = new Vector2(-1000, -1000);
                }

                // Turns the icons slowly on every call, so they turn faster on frames where
                // SetButtons runs twice (during the start transition).
                Levels[i].Sprite.Rotation += 0.005f;

                insideoffset++;
            }
        }
        #endregion
        #region Begin Transition

        /// <summary>
        /// The timer is reset only when it has run out, so calling this during a running transition
        /// keeps the remaining frames but can change the target state.
        /// </summary>
        static void BeginEndTransition(GameState GameState)
        {
            startTransition = false;
            endtransitiongamestate = GameState;
            endtransition = true;

            if (endtransitiontime == 0)
            {
                endtransitiontime = endtransitionmax;
            }
            
            titlealpha = 255;
            trialalpha = 255;
        }

        /// <summary>
        /// Over 20 frames, swings the wheel toward a fixed angle and fades the title. Going into a
        /// level, it zooms the background by 0.15 per frame (4.0 after 20 frames, offset by (-100,
        /// -300)) and steps the particles three extra times. Going back, it eases the background to
        /// its rest scale. When the timer reaches zero it writes the chosen state through the ref
        /// parameter and resets the particles unless that state is Menu.
        /// </summary>
        private static void UpdateEndTransition(ref GameState GameState)
        {
            if (endtransitiontime > 0)
            {
                endtransitiontime--;

                angle = Spinor.Slerp2D(angle, 2.7488937f, endtransitionspeed);

                if (endtransitiongamestate == GameState.InGame)
                {
                    titleposition = Vector2.Lerp(titleposition, titleforwardEndDestination, endtransitionspeed);

                    backgroundscale += 0.15f;
                    backgroundpos -= new Vector2(5, 15);

                    ParticleEffect.Update();
                    ParticleEffect.Update();
                    ParticleEffect.Update();

                    trialalpha = (int) MathHelper.Lerp(titlealpha, 0, endtransitionspeed);
                }
                else
                {
                    titleposition = Vector2.Lerp(titleposition, titlebackwardEndDestination, endtransitionspeed);

                    backgroundscale = MathHelper.Lerp(backgroundscale, 1.0f, 0.5f);
                    backgroundpos = Vector2.Lerp(backgroundpos, Vector2.Zero, 0.5f);
                }

                titlealpha = (int) MathHelper.Lerp(titlealpha, 0, endtransitionspeed);

                SetButtons();
            }
            else
            {
                sweepangle = angle;

                endtransition = false;

                GameState = endtransitiongamestate;
                if (GameState != GameState.Menu)
                {
                    ParticleEffect.Reset();
                }
            }

            // The counters slide below the bottom edge while the screen leaves.
            for (int i = 0; i < WorldCounters.Count; i++)
            {
                WorldCounters[i].Position = Vector2.Lerp
                (
                    WorldCounters[i].Position,
                    new Vector2(WorldCounters[i].Position.X, Camera.ScreenHeight + 90),
                    WorldChangeSpeed
                );
            }
        }

        /// <summary>
        /// Starts the wheel a quarter turn past targetangle: on the forward side for slots 5 to 9
        /// and the back side for slots 0 to 4. The icons start invisible and the title starts off
        /// the left edge, so all of them slide or fade in.
        /// </summary>
        static void BeginStartTransition()
        {
            angle = (ReturnLevel > 4 ? targetangle + MathHelper.PiOver2 : targetangle - MathHelper.PiOver2);
            
            selectitemalpha = 0;

            endtransition = false;

            startTransition = true;

            angletransition = true;

            startTransitiontime = startTransitionmax;

            titleposition.X = -Camera.ScreenWidth + 100;
            titleposition.Y = 0;
            titlealpha = 255;
            trialalpha = 255;
        }

        /// <summary>
        /// Over 50 frames, each lerp by 0.1 covers a tenth of the remaining distance per frame, so
        /// after the countdown about 0.9^50 (about 0.5%) of the gap remains. At the end, sweepangle
        /// takes the reached angle so the free spin starts from there.
        /// </summary>
        private static void UpdateStartTransition()
        {
            if (startTransitiontime > 0)
            {
                startTransitiontime--;

                if (angletransition)
                {
                    angle = Spinor.Slerp2D(angle, targetangle, startTransitionspeed);
                }
                
                titleposition.X = MathHelper.Lerp(titleposition.X, 0, startTransitionspeed);

                backgroundscale = MathHelper.Lerp(backgroundscale, 1.0f, startTransitionspeed);
                backgroundpos = Vector2.Lerp(backgroundpos, Vector2.Zero, startTransitionspeed);

                selectitemalpha = (int)MathHelper.Lerp(selectitemalpha, 255.0f, startTransitionspeed);

                SetButtons();
            }
            else
            {
                sweepangle = angle;

                startTransition = false;
            }

            for (int i = 0; i < WorldCounters.Count; i++)
            {
                WorldCounters[i].Position = Vector2.Lerp
                (
                    WorldCounters[i].Position,                    
                    new Vector2(WorldCounters[i].Position.X, Camera.ScreenHeight * 0.9f),
                    startTransitionspeed
                );
            }
        }
        #endregion

        /// <summary>
        /// Splits the level into world and slot: level 23 gives WorldNumber 2 and ReturnLevel 3.
        /// Then targetangle = pi/2 + (-9pi/8) * 3/9 = pi/8, and slot 3's theta in SetButtons
        /// becomes pi/8 + 3pi/8 = pi/2, right of the hub. The same holds for every slot, because
        /// the lerp step exactly cancels the pi/8 slot spacing.
        /// </summary>
        public static void Begin(int level)
        {
            angle = 0.0f;
            sweepangle = angle;

            SetButtons();

            backgroundscale = 1.0f;
            backgroundpos = Vector2.Zero;
            
            WorldNumber = (level - (level % LevelsPerWorld)) / LevelsPerWorld;
            ReturnLevel = level - (WorldNumber * LevelsPerWorld);

            targetangle = MathHelper.Lerp(startangle, endangle, ((float)ReturnLevel) / (LevelsPerWorld - 1));

            // Must come after targetangle is set, since it derives the starting angle from it.
            BeginStartTransition();

            SetIconScores();

            BasePosition = -(WorldDistance * WorldNumber);

            selectwheelamount = 0.0f;
        }

        /// <summary>
        /// Updates only the real levels. If no save file exists, the levels keep their earlier
        /// values (unlocked, zero score at first). The sprite column is 128 when the level has
        /// stars and 0 otherwise, and every fifth level uses the row at y 128.
        /// </summary>
        private static void SetIconScores()
        {
            LoadDocument();

            if (leaderboards != null && levelsdata != null)
            {
                for (int i = 0; i < LevelCount; i++)
                {
                    Levels[i].HighScore = GetHighScore(i);
                    Levels[i].StarCount = GetStarCount(i);
                    Levels[i].Locked = isLocked(i);

                    int bump = 0;
                    if ((i + 1) % 5 == 0)
                    {
                        bump = 128;
                    }

                    if (Levels[i].StarCount == 0)
                    {
                        Levels[i].Sprite.ClipRect = new Rectangle(0, bump, 128, 128);
                    }
                    else
                    {
                        Levels[i].Sprite.ClipRect = new Rectangle(128, bump, 128, 128);
                    }
                }
            }

            UnLoadDocument();
        }

        /// <summary>
        /// A tap selects any unlocked item whose hit bounds contain the point. Flicks move one
        /// world when the horizontal delta exceeds 80 and outweighs the vertical delta. A
        /// horizontal FreeDrag moves the drag offset, and a vertical one sets the spin velocity to
        /// Delta.Y / 65, clamped (a delta of 13 gives 0.2 rad).
        /// </summary>
        private static void HandleTouchInput(ref GameState gamestate)
        {
            foreach (GestureSample gesture in TouchHandler.GestureList)
            {
                switch (gesture.GestureType)
                {
                    case GestureType.Tap:

                        for (int i = 0; i < Levels.Count; i++)
                        {
                            if (!Levels[i].Locked)
                            {
                                if (Levels[i].Sprite.HitBounds.Contains(new Point((int)gesture.Position.X, (int)gesture.Position.Y)))
                                {
                                    Vibration.ButtonClick();

                                    levelnumber = Levels[i].Number;

                                    BeginEndTransition(GameState.InGame);

                                    AudioHandler.PlaySoundEffect("Sounds/menubutton");
                                }
                            }
                        }
                        
                        break;

                    case GestureType.Flick:

                        if(!ChangedWorld)
                        {
                            if (gesture.Delta.X < -80 && WorldNumber < MaxWorlds && Math.Abs(gesture.Delta.X) > Math.Abs(gesture.Delta.Y))
                            {
                                // Moving BasePosition by -832 and DragPosition by +832 leaves the
                                // icons where they were on screen; the drag offset then eases to
                                // zero, which produces the slide.
                                DragPosition += WorldDistance;

                                WorldNumber++;

                                BasePosition = -(WorldDistance * WorldNumber);

                                sweepangle = MathHelper.PiOver2;

                                selectwheelamount = 0.0f;
                                
                                ChangedWorld = true;
                            }
                            else if (gesture.Delta.X > 80 && WorldNumber > 0 && Math.Abs(gesture.Delta.X) > Math.Abs(gesture.Delta.Y))
                            {
                                DragPosition -= WorldDistance;

                                WorldNumber--;
                                
                                BasePosition = -(WorldDistance * WorldNumber);

                                sweepangle = MathHelper.PiOver2;

                                selectwheelamount = 0.0f;

                                ChangedWorld = true;
                            }
                        }

                        break;

                    case GestureType.FreeDrag:

                        if (Math.Abs(gesture.Delta.X) > Math.Abs(gesture.Delta.Y))
                        {
                            DragPosition += new Vector2(gesture.Delta.X, 0);
                        }
                        else
                        {
                            selectwheelamount = MathHelper.Clamp(gesture.Delta.Y / 65.0f, -0.4f, 0.4f);
                        }

                        if (angletransition)
                        {
                            sweepangle = angle;
                            angletransition = false;
                        }

                        break;
                }
            }

            // On release, a drag of more than half a world switches world. For example, -500 px in
            // world 0 becomes world 1 with a drag of +332, which then shrinks by 25% each frame.
            if (TouchHandler.GetTouchCollection.Count == 0)
            {
                if (!ChangedWorld)
                {
                    if (DragPosition.X > 0 && DragPosition.X > WorldDistance.X / 2 && WorldNumber > 0)
                    {
                        DragPosition -= WorldDistance;

                        WorldNumber--;

                        BasePosition = -(WorldDistance * WorldNumber);

                        sweepangle = MathHelper.PiOver2;

                        selectwheelamount = 0.0f;

                        ChangedWorld = true;
                    }
                    else if (DragPosition.X < 0 && DragPosition.X < -(WorldDistance.X / 2) && WorldNumber < MaxWorlds)
                    {
                        DragPosition += WorldDistance;

                        WorldNumber++;

                       BasePosition = -(WorldDistance * WorldNumber);

                        sweepangle = MathHelper.PiOver2;

                        selectwheelamount = 0.0f;


                        ChangedWorld = true;
                    }
                }

                DragPosition = Vector2.Lerp(DragPosition, Vector2.Zero, WorldChangeSpeed);
            }
            else
            {
                // At the first or last world, a drag past the edge is halved every frame, so the
                // wheel resists being pulled further.
                if (WorldNumber == MaxWorlds && DragPosition.X < 0)
                {
                    DragPosition = Vector2.Lerp(DragPosition, Vector2.Zero, 0.5f);
                }
                else if (WorldNumber == 0 && DragPosition.X > 0)
                {
                    DragPosition = Vector2.Lerp(DragPosition, Vector2.Zero, 0.5f);
                }

                if (Vector2.Distance(DragPosition, Vector2.Zero) < WorldDistance.X / 2)
                {
                    ChangedWorld = false;
                }
            }
        }

        /// <summary>
        /// Order matters. The transitions run first. Input, layout and smoke spawning run only
        /// while no outgoing transition is active. The free spin runs once both transitions have
        /// released the angle. The back button either reverses an outgoing transition into a level
        /// or starts leaving to the menu.
        /// </summary>
        public static void Update(ref GameState gamestate)
        {
            if (startTransition)
            {
                UpdateStartTransition();
            }

            if (endtransition)
            {
                UpdateEndTransition(ref gamestate);
            }
            else
            {
                HandleTouchInput(ref gamestate);

                SetButtons();

                // The timer counts 0 to 15 and then spawns on the next call, so smoke appears
                // every 16th frame.
                if (spaceshipsmoketimer < spaceshipsmokemax)
                {
                    spaceshipsmoketimer++;
                }
                else
                {
                    ParticleEffect.CreateGUISpaceShipSmoke(new Vector2(725, 60));
                    spaceshipsmoketimer = 0;
                }
            }

            if (!angletransition && !endtransition)
            {
                // sweepangle moves by the velocity, the velocity decays, and angle follows at 25%
                // per frame. sweepangle is then pulled halfway back into [endangle, startangle]
                // each frame, which gives soft limits rather than a hard stop.
                sweepangle += selectwheelamount;

                selectwheelamount = MathHelper.Lerp(selectwheelamount, 0.0f, 0.15f);

                angle = Spinor.Slerp2D(angle, sweepangle, WorldChangeSpeed);

                sweepangle = MathHelper.Lerp
                (
                    sweepangle,
                    MathHelper.Clamp(sweepangle, endangle, startangle),
                    0.5f
                );
            }

            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                if (endtransition && endtransitiongamestate == GameState.InGame)
                {
                    endtransition = false;
                    endtransitiontime = 0;
                    BeginStartTransition();
                }
                else
                {
                    BeginEndTransition(GameState.Menu);
                }

                AudioHandler.PlaySoundEffect("Sounds/backbutton");
            }

            BasePosition = -(WorldDistance * WorldNumber);

            ArrangeCounters();

            ParticleEffect.Update();
        }

        static int spaceshipsmoketimer = 0;
        const int spaceshipsmokemax = 15;

        /// <summary>
        /// The counter for the current world grows toward scale 1 and the others shrink toward 0.5.
        /// Each counter is placed after the previous one by 16 * previous scale + 16 + 16 * own
        /// scale; at scale 0.5 for both, that spacing is 8 + 16 + 8 = 32 px.
        /// </summary>
        private static void ArrangeCounters()
        {
            for (int i = 0; i < WorldCounters.Count; i++)
            {
                if (i != WorldNumber)
                {
                    WorldCounters[i].Strech(MathHelper.Lerp(WorldCounters[i].Scale.X, 0.5f, WorldChangeSpeed));
                }
                else
                {
                    WorldCounters[i].Strech(MathHelper.Lerp(WorldCounters[i].Scale.X, 1.0f, WorldChangeSpeed));
                }

                if (i != 0)
                {
                    WorldCounters[i].Position = new Vector2(WorldCounters[i - 1].Position.X + 16 * WorldCounters[i - 1].Scale.X + 16, WorldCounters[i].Position.Y) + new Vector2(16 * WorldCounters[i].Scale.X, 0);
                }
                else
                {
                    WorldCounters[i].Position = new Vector2(worldcountpos.X + 16 * WorldCounters[i].Scale.X, WorldCounters[i].Position.Y);
                }
            }
        }

        #region Draw

        /// <summary>
        /// Only icons within 800 px horizontally of the screen center are drawn. Unlocked levels
        /// with stars also show their high score twice, a dark copy offset 4 px under a white one,
        /// plus up to three stars. Locked levels are drawn grey.
        /// </summary>
        public static void Draw(SpriteBatch spritebatch)
        {
            spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/menu_background"), backgroundpos, null, Color.White, 0.0f, Vector2.Zero, backgroundscale, SpriteEffects.None, 1.0f);

            ParticleEffect.DrawGUI(spritebatch);

            for (int i = 0; i < Levels.Count; i++)
            {
                if (MathHelper.Distance(Camera.ScreenCenter.X, Levels[i].Sprite.Position.X) < 800)
                {
                    if (!Levels[i].Locked)
                    {
                        if (Levels[i].StarCount > 0)
                        {
                            spritebatch.DrawString
                            (
                                ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"),
                                Levels[i].HighScoreString,
                                Levels[i].Sprite.Position + new Vector2(75, 14),
                                Color.FromNonPremultiplied(47, 0, 55, selectitemalpha),
                                0.0f,
                                Vector2.Zero,
                                0.75f,
                                SpriteEffects.None,
                                0.01f
                            );

                            spritebatch.DrawString
                            (
                                ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"),
                                Levels[i].HighScoreString,
                                Levels[i].Sprite.Position + new Vector2(71, 10),
                                Color.FromNonPremultiplied(255, 255, 255, selectitemalpha),
                                0.0f,
                                Vector2.Zero,
                                0.75f,
                                SpriteEffects.None,
                                0.1f
                            );

                            for (int j = 0; j < Levels[i].StarCount; j++)
                            {
                                if (j < 3)
                                {
                                    spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/star_award"), Levels[i].Sprite.Position + new Vector2(65 + (50 * j), -22), null, Color.FromNonPremultiplied(255, 255, 255, selectitemalpha), 0, new Vector2(0, 32), 0.75f, SpriteEffects.None, 1.0f);
                                }
                            }
                        }

                        Levels[i].Sprite.Draw(spritebatch, Levels[i].NumberString, Color.FromNonPremultiplied(255, 255, 255, selectitemalpha), Color.FromNonPremultiplied(255, 255, 255, selectitemalpha));
                    }
                    else if (Levels[i].Locked)
                    {
                        Levels[i].Sprite.Draw(spritebatch, Levels[i].NumberString, Color.FromNonPremultiplied(128, 128, 128, selectitemalpha), Color.FromNonPremultiplied(128, 128, 128, selectitemalpha));
                    }
                }
            }

            // Draws the image for worlds 1 and 2 at their panel offsets, so it moves with the
            // world offset and the drag.
            for (int i = 0; i < 2; i++)
            {
                spritebatch.Draw
                (
                    ContentHandler.GetTexture2D("Graphics/available"),
                    BasePosition + (WorldDistance * (i + 1)) + DragPosition + new Vector2(75, 210),
                    Color.FromNonPremultiplied(255, 255, 255, Math.Min(titlealpha, selectitemalpha))
                );
            }

            spritebatch.Draw
            (
                ContentHandler.GetTexture2D("Graphics/menu_level_select"),
                titleposition,
                Color.FromNonPremultiplied(255, 255, 255, titlealpha)
            );

            spritebatch.Draw(ContentHandler.GetTexture2D("Graphics/menu_foreground"), backgroundpos + new Vector2(400, 0), null, Color.White, 0.0f, Vector2.Zero, backgroundscale, SpriteEffects.None, 1.0f);

            if (Game1.TRIAL)
            {
                spritebatch.Draw(MainMenu.TrialBanner.Texture, new Vector2(Camera.ScreenWidth - 128, 0), Color.FromNonPremultiplied(255, 255, 255, trialalpha));
            }

            for (int i = 0; i < WorldCounters.Count; i++)
            {
                WorldCounters[i].Draw(spritebatch);
            }
        }
        #endregion

        /// <summary>
        /// Sums the HighScore of every Level element in the saved file, and returns 0 if the file
        /// does not exist. Its local document is separate from the static leaderboards field.
        /// </summary>
        public static int GetTotalScore()
        {
            int totalscore = 0;

            XDocument leaderboards = null;

            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isf.FileExists("Leaderboard.xml"))
                {

                    using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream("Leaderboard.xml", System.IO.FileMode.Open, isf))
                    {
                        leaderboards = XDocument.Load(isfs);
                    }
                }
            }

            if (leaderboards != null)
            {
                IEnumerable<XElement> levelsdata = leaderboards.Document.Descendants(XName.Get("Level"));

                foreach (XElement element in levelsdata)
                {
                    totalscore += int.Parse(element.Element(XName.Get("HighScore")).Value);
                }
            }

            return totalscore;
        }

    }
}
