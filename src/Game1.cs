/*
 * Runs the game as a state machine over GameState, with a nested InGameState that is used while a
 * level is loaded. Each Update records the state it started in and passes gamestate by ref to the
 * active screen's Update. If the screen changed the state, GameStateChanged runs with the old
 * state, so the work of leaving one screen and entering the next happens once: unloading the
 * splash logo, building a level, or switching music and looping sounds. Draw uses the same state
 * to choose what to render. The in-game and paused screens draw the level in three
 * camera-transformed passes, then a HUD pass in screen space.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Phone.Shell;

namespace Starcrossed
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Public static flag, assigned true here and again in the constructor each time a Game1 is
        /// created.
        /// </summary>
        public static bool TRIAL = true;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        Astronaut astronaut;
        Level level;
        Background background;

        /// <summary>
        /// Static so the static CurrentState property can expose it without a Game1 instance; the
        /// deactivation handler also writes it directly.
        /// </summary>
        static GameState gamestate;
        /// <summary>
        /// Snapshot of gamestate taken at the start of every Update; comparing against it detects a
        /// change made during the frame, and it is passed to GameStateChanged as the state being
        /// left.
        /// </summary>
        GameState previousgamestate;
        /// <summary>
        /// Sub-state of a loaded level; InitializeInGame resets it to GameStart, and screens such
        /// as LevelStartZoom, HowToPlay, LevelComplete and LevelFailed advance it by ref.
        /// </summary>
        InGameState ingamestate;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            
            TRIAL = true;

            graphics.IsFullScreen = true;
            graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;

            // 333333 ticks is 33.3333 ms, one frame at 30 fps; with IsFixedTimeStep false on the
            // next line, frames are not paced to this value, which is why the astronaut receives
            // the real ElapsedGameTime.
            TargetElapsedTime = System.TimeSpan.FromTicks(333333); //30fps
            IsFixedTimeStep = false;
            // Raised by the phone application service when the app is sent to the background.
            PhoneApplicationService.Current.Deactivated += new System.EventHandler<DeactivatedEventArgs>(Current_Deactivated);
            Content.RootDirectory = "Content";
            // While the game is inactive, the framework sleeps one second between frames.
            InactiveSleepTime = System.TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Pauses only while a level is actively running (HowToPlay, GamePlay or GameStart); the
        /// end-of-level screens keep their state. Calling GameStateChanged with InGame as the
        /// previous state lands in the Paused entry case, which sets up the options menu. Vibration
        /// is stopped in every case.
        /// </summary>
        void Current_Deactivated(object sender, DeactivatedEventArgs e)
        {
            if (gamestate == GameState.InGame)
            {
                if (ingamestate == InGameState.HowToPlay || ingamestate == InGameState.GamePlay || ingamestate == InGameState.GameStart)
                {
                    gamestate = GameState.Paused;
                    GameStateChanged(GameState.InGame);
                }
            }

            Vibration.Stop();
        }

        protected override void Initialize()
        {
            // base.Initialize runs first because it calls LoadContent and leaves the
            // GraphicsDevice ready, so its Viewport can be read below.
            base.Initialize();

            gamestate = GameState.SplashScreen;

            Viewport ScreenViewPort = GraphicsDevice.Viewport;
            Camera.Initialize(ScreenViewPort.Width, ScreenViewPort.Height);
            ContentHandler.Initialize(this.Content);
            AudioHandler.Initialize(this.Content);
            TouchHandler.Initialize();

            // A 1x1 black texture stored under "blackfill"; screens stretch it over a rectangle to
            // dim what lies behind, as HowToPlay.Draw does.
            ContentHandler.GenerateTexture2D("blackfill", graphics.GraphicsDevice, 1, 1, Color.Black);
        }

        /// <summary>
        /// Builds a fresh level each time gamestate enters InGame directly. The level comes from
        /// LevelSelect.LevelNumber; the astronaut is placed at the level start and snapped onto the
        /// nearest asteroid. One level.Update runs before the first frame so per-level state
        /// reflects the starting position. previousState is handed to LevelStartZoom.
        /// </summary>
        private void InitializeInGame(GameState previousState)
        {
            ingamestate = InGameState.GameStart;

            LightManager.Initialize();
            level = LevelDataLoader.GetLevel(LevelSelect.LevelNumber);
            astronaut = new Astronaut(level.StartPosition);
            astronaut.SnapToClosest(level.Asteroids);
            level.Update(astronaut.Position, ingamestate);

            //set camera instantly
            Camera.Position = astronaut.Position;
            LevelStartZoom.Initialize(level, astronaut.Position, previousState);
            HowToPlay.Init();
            ParticleEffect.Reset();
            HeatOverlay.Reset();

            background = new Background();
        }

        /// <summary>
        /// The first switch does the cleanup for the state being left, and the second does the
        /// setup for the state now in gamestate.
        /// </summary>
        private void GameStateChanged(GameState previousgs)
        {
            switch (previousgs)
            {
                case GameState.SplashScreen:
                    ContentHandler.UnloadTexture2D("Graphics/logo_melraren");
                    break;
            }
            
            switch (gamestate)
            {
                case GameState.InGame:
                    // Entering InGame always rebuilds the level through InitializeInGame, so any
                    // path that reaches this case starts the level over.
                    InitializeInGame(previousgs);
                    AudioHandler.StopSong();
                    break;
                // A transient state: it is converted straight to InGame without calling
                // InitializeInGame, so the paused level, astronaut and sub-state carry on
                // unchanged.
                case GameState.ResumeGamePlay:
                    gamestate = GameState.InGame;
                    break;
                 // The looping sun and black-hole sound instances are stopped here, so level
                 // ambience does not keep playing under the menu music.
                 case GameState.Menu:
                    OptionsMenu.Init();
                    OptionsMenu.Begin();
                    MainMenu.Begin();
                    AudioHandler.PlaySong("Music/menusong");
                    AudioHandler.StopSoundEffectInstance("Sounds/black_hole");
                    AudioHandler.StopSoundEffectInstance("Sounds/player_blackhole");
                    AudioHandler.StopSoundEffectInstance("Sounds/sun");
                     break;
                // Only the options menu is reset; the level objects are kept because the Paused
                // branch of Draw still renders them behind the pause overlay.
                case GameState.Paused:
                    OptionsMenu.Init();
                    OptionsMenu.Begin();
                    break;
                case GameState.LevelSelect:
                    LevelSelect.Begin(0);
                    AudioHandler.PlaySong("Music/menusong");
                    AudioHandler.StopSoundEffectInstance("Sounds/black_hole");
                    AudioHandler.StopSoundEffectInstance("Sounds/player_blackhole");
                    AudioHandler.StopSoundEffectInstance("Sounds/sun");
                    break;
                case GameState.ProtoPlayGameEnd:
                    AudioHandler.PlaySong("Music/menusong");
                    AudioHandler.StopSoundEffectInstance("Sounds/black_hole");
                    AudioHandler.StopSoundEffectInstance("Sounds/sun");
                    ProtoPlayTotalScore.Init();
                    break;
                // Nothing to set up; the Exit case in Update calls this.Exit on the next frame.
                case GameState.Exit:
                    break;
            }
        }



        /// <summary>
        /// Overload used when the target state is LevelSelect and the loaded level has a non-zero
        /// number, so level select opens at that level instead of LevelSelect.Begin(0). It skips
        /// the cleanup switch of the other overload, whose only cleanup is for the splash screen.
        /// </summary>
        private void GameStateChanged(int level)
        {
            LevelSelect.Begin(level);
            AudioHandler.PlaySong("Music/menusong");
            AudioHandler.StopSoundEffectInstance("Sounds/black_hole");
            AudioHandler.StopSoundEffectInstance("Sounds/player_blackhole");
            AudioHandler.StopSoundEffectInstance("Sounds/sun");
        }

        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            base.OnExiting(sender, args);
            // Called after base.OnExiting so any running vibration is stopped as the game closes.
            Vibration.Stop();
        }

        /////Usefull in other classes? call this by using Game1.
        public static GameState CurrentState
        {
            get { return gamestate; }
        }

        protected override void LoadContent()
        {
            // Created here because LoadContent runs inside base.Initialize, before the first Draw.
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            // Must be taken before any screen runs, so that every change made later in this frame
            // is detected.
            previousgamestate = gamestate;

            // Refreshes the touch input once per frame, before any screen reads it; HowToPlay, for
            // example, iterates TouchHandler.GestureList.
            TouchHandler.HandleTouchInput();

            switch (gamestate)
            {
                case GameState.SplashScreen:
                    SplashScreen.Update(ref gamestate);
                    if (previousgamestate != gamestate)
                    {
                        GameStateChanged(previousgamestate);
                    }
                    break;
                case GameState.InGame:
                    // Screen text and particles advance in every in-game sub-state, including
                    // HowToPlay and the end screens.
                    ScreenTextManager.Update();
                    ParticleEffect.Update();
                    switch (ingamestate)
                    {
                        case InGameState.GameStart:
                                // LevelStartZoom may move ingamestate on; the level update that
                                // follows already receives the new sub-state.
                                LevelStartZoom.Update(ref ingamestate);
                                level.Update(astronaut.Position, ingamestate);
                                //start showing the background fading to black
                                background.Update();

                                //Update character before playerinput because it just looks better animation wise
                                astronaut.Update(ref level, ref ingamestate, gameTime.ElapsedGameTime);
                                

                                //check cancel button
                                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                                {
                                    // Only the state changes here; the shared check after the
                                    // inner switch then calls GameStateChanged with InGame, which
                                    // lands in the Paused case.
                                    gamestate = GameState.Paused;
                                }
                                break;
                        case InGameState.GamePlay:
                                // The camera follows the astronaut during play.
                                Camera.Update();
                                Camera.Move(astronaut.Position);

                                background.Update();
                                //Update character before playerinput because it just looks better animation wise
                                astronaut.Update(ref level, ref ingamestate, gameTime.ElapsedGameTime);
                                // Runs after the astronaut update, so the level's indicator and
                                // smoke checks use this frame's position.
                                level.Update(astronaut.Position, ingamestate);

                                //check cancel button
                                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                                {
                                    gamestate = GameState.Paused;
                                }
                                break;
                        case InGameState.GameEndSuccess:
                                Camera.Update();
                                // On success the camera heads to the home asteroid instead of the
                                // astronaut.
                                Camera.Move(level.EndPosition);

                                background.Update();
                                //Update character before playerinput because it just looks better animation wise
                                astronaut.EndLevel();

                                // Snapshot of the sub-state before LevelComplete.Update, which may
                                // change ingamestate, gamestate or both when a button is chosen.
                                InGameState temp = ingamestate;
                                LevelComplete.Update(ref gamestate, ref ingamestate);

                                astronaut.Update(ref level, ref ingamestate, gameTime.ElapsedGameTime);
                                level.Update(astronaut.Position, ingamestate);

                                // If LevelComplete changed only ingamestate and gamestate is still
                                // InGame, the call below lands in the InGame entry case and
                                // rebuilds the level that LevelSelect.LevelNumber names.
                                if (temp != ingamestate)//becomes true when a button has been pressed
                                {
                                    //for prototype play
                                    if (gamestate == GameState.LevelSelect && (level.GetLevelNumber != 0))//in the ingamestates forget about levelselect, level select should only be accessed from level end screen
                                    {
                                        GameStateChanged(level.GetLevelNumber);
                                    }
                                    else
                                    {
                                        GameStateChanged(previousgamestate);
                                    }
                                }
                                break;
                        // Failure works like success, but the camera keeps following the astronaut
                        // and EndLevel is not called.
                        case InGameState.GameEndFailure:
                                Camera.Update();
                                Camera.Move(astronaut.Position);

                                background.Update();
                                //Update character before playerinput because it just looks better animation wise
                                InGameState temp2 = ingamestate;
                                LevelFailed.Update(ref gamestate, ref ingamestate);

                                astronaut.Update(ref level, ref ingamestate, gameTime.ElapsedGameTime);
                                level.Update(astronaut.Position, ingamestate);

                                if (temp2 != ingamestate)//becomes true when a button has been pressed
                                {
                                    //for prototype play
                                    if (gamestate == GameState.LevelSelect && (level.GetLevelNumber != 0))//in the ingamestates forget about levelselect, level select should only be accessed from level end screen
                                    {
                                        GameStateChanged(level.GetLevelNumber);
                                    }
                                    else
                                    {
                                        GameStateChanged(previousgamestate);
                                    }
                                }
                                break;
                        // Only the tutorial overlay advances; camera, background, astronaut and
                        // level stay as they are until HowToPlay sets GamePlay.
                        case InGameState.HowToPlay:
                                HowToPlay.Update(ref ingamestate);
                                break;
                        default:
                            break;
                    }
                    // The shared transition check for every in-game sub-state, covering the
                    // Back-button pause and any gamestate change made by the end screens.
                    if (previousgamestate != gamestate)
                    {
                        //for prototype play
                        if (gamestate == GameState.LevelSelect && (level.GetLevelNumber != 0))
                        {
                            GameStateChanged(level.GetLevelNumber);
                        }
                        else
                        {
                            GameStateChanged(previousgamestate);
                        }
                    }
                    break;
                case GameState.Menu:
                    // MainMenu may set any next state; the entry work for it runs through
                    // GameStateChanged.
                    MainMenu.Update(ref gamestate);
                    if (previousgamestate != gamestate)
                    {
                        GameStateChanged(previousgamestate);
                    }
                    break;
                case GameState.LevelSelect:
                    LevelSelect.Update(ref gamestate);
                    if (previousgamestate != gamestate)
                    {
                        GameStateChanged(previousgamestate);
                    }
                    break;
                case GameState.Paused:
                    // Paused.Update can resume, restart or leave the level, so it uses the same
                    // LevelSelect routing as the in-game branch.
                    Paused.Update(ref gamestate);
                    if (previousgamestate != gamestate)
                    {
                        //for prototype play
                        if (gamestate == GameState.LevelSelect && (level.GetLevelNumber != 0))//in the ingamestates forget about levelselect, level select should only be accessed from level end screen
                        {
                            GameStateChanged(level.GetLevelNumber);
                        }
                        else
                        {
                            GameStateChanged(previousgamestate);
                        }
                    }
                    break;
                case GameState.Exit:
                    // Vibration is stopped before Exit ends the game loop; Draw keeps showing the
                    // main menu for this state meanwhile.
                    Vibration.Stop();
                    this.Exit();
                    break;
                case GameState.ProtoPlayGameEnd:
                    ProtoPlayTotalScore.Update(ref gamestate);
                    if (previousgamestate != gamestate)
                    {
                        GameStateChanged(previousgamestate);
                    }
                    break; 
            }
           
            base.Update(gameTime);
        }

       
        protected override void Draw(GameTime gameTime)
        {
            // Clears the frame to white before every screen draws.
            GraphicsDevice.Clear(Color.White);
            switch (gamestate)
            {
                case GameState.SplashScreen:
                    spriteBatch.Begin();
                    SplashScreen.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case GameState.InGame:
                    #region draw background first
                    // BackToFront sorts only within one Begin/End batch, so each group gets its
                    // own batch to enforce the order between groups: background and level, then
                    // lights, then the astronaut and top layer.
                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, Camera.GetTransformation);
                    //this one needs to be in the back and be drawn first so all the other stuff overlaps it
                    background.Draw(spriteBatch);
                    level.Draw(spriteBatch);
                    ScreenTextManager.Draw(spriteBatch); //screen text manager is more 'ingame' than you'd suspect. (and if in the hud category, large amounts of particles lag score) currently is in the game (not hud layer)
                    spriteBatch.End();
                    #endregion
                    #region Draw Lights, we use a different blendstate for this.
                    // Lights are drawn with additive blending, so they brighten the level drawn in
                    // the pass before.
                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive, null, null, null, null, Camera.GetTransformation);
                    level.DrawLights(spriteBatch);
                    spriteBatch.End();
                    #endregion
                    #region Draw character and Start and Endplanet
                    // Drawn last among the world passes, so the astronaut, particles and the home
                    // asteroid's top layer sit over the lights.
                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, Camera.GetTransformation);
                    astronaut.Draw(spriteBatch);
                    ParticleEffect.Draw(spriteBatch);
                    level.DrawTopLayer(spriteBatch);
                    spriteBatch.End();
                    #endregion
                    #region HUD
                    // The HUD batch has no camera transform, so it draws in screen coordinates.
                    spriteBatch.Begin();
                    if (ingamestate == InGameState.GamePlay)
                    {
                        astronaut.DrawHUD(spriteBatch);
                        level.DrawHUDLayer(spriteBatch);
                    }
                    // Only one of the sub-state checks can match, so the separate first if and
                    // this else-if chain never both draw.
                    if (ingamestate == InGameState.GameEndSuccess)
                    {
                        HeatOverlay.Draw(spriteBatch);
                        level.DrawHUDLayer(spriteBatch);
                        LevelComplete.Draw(spriteBatch);
                        ParticleEffect.DrawGUI(spriteBatch); //gets delayed 0.42 seconds
                    }
                    else if (ingamestate == InGameState.GameEndFailure)
                    {
                        astronaut.DrawHUD(spriteBatch);
                        level.DrawHUDLayer(spriteBatch);
                        LevelFailed.Draw(spriteBatch);
                    }
                    else if (ingamestate == InGameState.GameStart)
                    {
                        level.DrawHUDLayer(spriteBatch);
                        LevelStartZoom.Draw(spriteBatch);
                    }
                    else if (ingamestate == InGameState.HowToPlay)
                    {
                        level.DrawHUDLayer(spriteBatch);
                        HowToPlay.Draw(spriteBatch);
                    }

                    spriteBatch.End();
                    #endregion

                    break;
                case GameState.Menu:
                    spriteBatch.Begin();
                    MainMenu.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case GameState.Paused:
                    #region draw background first
                    // The frozen level is redrawn with the same three world passes as InGame, so
                    // it stays visible under the pause screen.
                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, Camera.GetTransformation);
                    //this one needs to be in the back and be drawn first so all the other stuff overlaps it
                    background.Draw(spriteBatch);
                    level.Draw(spriteBatch);
                    ScreenTextManager.Draw(spriteBatch);
                    spriteBatch.End();
                    #endregion
                    #region Draw Lights, we use a differnt blendstate for this.
                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive, null, null, null, null, Camera.GetTransformation);
                    level.DrawLights(spriteBatch);
                    spriteBatch.End();
                    #endregion
                    #region Draw character and Start and Endplanet
                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, Camera.GetTransformation);
                    astronaut.Draw(spriteBatch);
                    ParticleEffect.Draw(spriteBatch);
                    level.DrawTopLayer(spriteBatch);
                    spriteBatch.End();
                    #endregion
                    #region HUD
                    // The pause HUD replaces the in-game HUD; the start zoom overlay is kept only
                    // if the game was paused during GameStart.
                    spriteBatch.Begin();
                    if (ingamestate == InGameState.GameStart)
                    {
                        LevelStartZoom.Draw(spriteBatch);
                    }
                    HeatOverlay.Draw(spriteBatch);
                    Paused.Draw(spriteBatch);
                    OptionsMenu.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                    #endregion
                case GameState.Exit:
                    // The Exit state shows the main menu while the game shuts down.
                    spriteBatch.Begin();
                    MainMenu.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case GameState.LevelSelect:
                    spriteBatch.Begin();
                    LevelSelect.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
                case GameState.ProtoPlayGameEnd:
                    spriteBatch.Begin();
                    ProtoPlayTotalScore.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
            }
            base.Draw(gameTime);
        }
    }
}
