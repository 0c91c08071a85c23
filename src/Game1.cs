/*
 * Hosts the game: it sets the screen resolution, reads command-line switches, loads shared assets,
 * and creates every game-state singleton before the splash state becomes current. Its many static
 * fields (player, camera, current level, input snapshots, save data) are reached from elsewhere
 * through the class name, and the static helpers also go through Instance. Each frame polls input,
 * updates the rumble and audio engines, then advances either a fade or the current state. A state
 * change is only queued by ChangeGameState; updateTransition swaps it in once the black overlay is
 * fully opaque, then fades back in.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DorroRix.Cameras;

namespace DorroRix
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        public static Player Player;
        public static Camera2D Camera;
        public static Level CurrentLevel;

        private static Game1 instance;

        private static bool debugMode = true;

        public static bool DebugMode { get { return debugMode; } }

        public static int TILE_SIZE = 64;

        /// <summary>
        /// Builds a new vector on every read. It matches the 1280x720 virtual resolution set in the
        /// constructor and the fade rectangle in Draw.
        /// </summary>
        public static Vector2 RESOLUTION { get { return new Vector2(1280f, 720f); } }

        public static Vector2 Gravity = new Vector2(0f, 0.5f);

        public static Texture2D TextureTileset;
        public static Texture2D TextureEmpty;
        public static SpriteFont FontDefault;

        public static PlayerIndex ControllingPlayer = PlayerIndex.One;
        /// <summary>
        /// Holds the current and previous frame's pad and keyboard snapshots, so callers can
        /// compare the two to detect presses and releases.
        /// </summary>
        public static GamePadState Gps, Pgps;
        public static KeyboardState Kbs, Pkbs;

        /// <summary>
        /// newState waits here until the fade-out reaches full opacity, and is cleared once it is
        /// swapped in.
        /// </summary>
        GameState currentState, newState;

        bool fadeOut;

        /// <summary>
        /// Alpha of the black overlay drawn over everything: 0 is fully transparent and 255 is
        /// solid black.
        /// </summary>
        byte fadeAlpha;

        public static Random RandomNumber = new Random();

        public static SaveGameData CurrentData = new SaveGameData();

        public static Game1 Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The full-screen resolution is set before the arguments are read, so "window" can
        /// override it. Arguments are matched case-insensitively, null or empty ones are skipped,
        /// and unknown ones are ignored.
        /// </summary>
        public Game1(string[] args)
        {
            graphics = new GraphicsDeviceManager(this);
            
            Content.RootDirectory = "Content";

            // Initialize the resolution helper.
            ResolutionHelper.Init(ref this.graphics);
            // Sets our virtual resolution
            ResolutionHelper.SetVirtualResolution(1280, 720);
            // Sets our resolution to be the same is the display mode
            ResolutionHelper.SetResolution(graphics.GraphicsDevice.DisplayMode.Width, graphics.GraphicsDevice.DisplayMode.Height, true);

            // parse command line parameters
            foreach (string arg in args)
            {
                if (arg == null || arg.Length == 0)
                    continue;

                if (arg.ToLower() == "novsync")
                    graphics.SynchronizeWithVerticalRetrace = false;

                else if (arg.ToLower() == "window")
                {
                    // window-mode, set resolution to half-resolution to save screen realestate.
                    ResolutionHelper.SetResolution(graphics.GraphicsDevice.DisplayMode.Width / 2, graphics.GraphicsDevice.DisplayMode.Height / 2, false);

                    this.Window.AllowUserResizing = true;
                    // Only windowed mode tracks resizes, keeping the real resolution equal to the
                    // client area.
                    this.Window.ClientSizeChanged += Window_ClientSizeChanged;
                }
            }

            // Set last, so Instance is null until construction finishes; StartNewGame, ResumeGame
            // and PlayLevel all depend on it.
            instance = this;
        }

        private void Window_ClientSizeChanged(object sender, EventArgs e)
        {
            ResolutionHelper.SetResolution(this.Window.ClientBounds.Width, this.Window.ClientBounds.Height, false);
        }

        protected override void Initialize()
        {
            // The audio engine is obtained before base.Initialize, which is what calls
            // LoadContent.
            MIRIZOAudioEngine.GetInstance();
            
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            
            TextureEmpty = Content.Load<Texture2D>("Common/debug_empty");
            TextureTileset = Content.Load<Texture2D>("Sprites/Tilesets/dunceTiles");
            FontDefault = Content.Load<SpriteFont>("Common/debug_font");
            Player = new Player();
            Camera = new Camera2D(RESOLUTION.X, RESOLUTION.Y);

            // Saved data is loaded before the states are created and before the splash state is
            // chosen.
            MIRIZOSaveGameEngine.GetInstance().Load();

            // Calls GetInstance on every state during loading, before any of them becomes current.
            GameState_Playing.GetInstance();
            GameState_MainMenu.GetInstance();
            GameState_CalibrateScreen.GetInstance();
            GameState_Options.GetInstance();
            GameState_PressStart.GetInstance();
            GameState_Splash.GetInstance();
            GameState_HiScores.GetInstance();
            GameState_YouWin.GetInstance();
            GameState_Credits.GetInstance();
            GameState_KeyConfig.GetInstance();
            GameState_DemoOver.GetInstance();
            MiniGameState_Paused.GetInstance();
            MiniGameState_TrialOver.GetInstance();

            currentState = GameState_Splash.GetInstance();
        }

        protected override void UnloadContent()
        {

        }

        protected override void Update(GameTime gameTime)
        {
            processInput();
            MIRIZORumbleEngine.GetInstance().Update(gameTime);
            MIRIZOAudioEngine.GetInstance().Update(gameTime);

            // While a fade runs, the state gets only MinimalUpdate; a full BeginUpdate happens
            // only when no fade is active.
            if (updateTransition(gameTime))
            {
                currentState.MinimalUpdate(gameTime);
                base.Update(gameTime);
            }
            else
            {
                currentState.BeginUpdate(gameTime);
                base.Update(gameTime);
            }
        }

        private void processInput()
        {
            // The previous snapshots must be copied before polling, or current and previous would
            // be the same and no edge could be seen.
            Pgps = Gps;
            Pkbs = Kbs;

            Gps = GamePad.GetState(ControllingPlayer, GamePadDeadZone.Circular);
            Kbs = Keyboard.GetState();
        }

        public GameState CurrentState
        {
            get
            {
                return currentState;
            }
        }

        public byte FadeAlpha
        {
            set
            {
                fadeAlpha = value;
            }
            get
            {
                return fadeAlpha;
            }
        }

        /// <summary>
        /// A null state is ignored. A call made during a fade restarts the fade-out from 1 and
        /// replaces any pending state.
        /// </summary>
        public void ChangeGameState(GameState gameState)
        {
            if (gameState == null)
                return;

            newState = gameState;
            fadeOut = true;
            fadeAlpha = 1;
        }

        /// <summary>
        /// Returns true on every frame in which a fade is active. Each frame moves alpha by
        /// Milliseconds*0.6, truncated to a byte; a 16 ms frame gives 9.6, so the step is 9. From 1
        /// the overlay reaches 252 after 28 frames, and on the next frame 252+9.6 reaches the limit
        /// and is clamped to 255. The int check runs before the byte arithmetic, so a step that
        /// would pass 255 or drop below 0 clamps instead of wrapping.
        /// </summary>
        private bool updateTransition(GameTime gameTime)
        {
            if (fadeOut)
            {
                if ((int)(fadeAlpha + (gameTime.ElapsedGameTime.Milliseconds * 0.6f)) >= 255)
                {
                    fadeAlpha = 255;
                    fadeOut = false;
                    if (newState != null)
                    {
                        // The swap happens only at full opacity, so the switch is hidden. The new
                        // state is then reset and the fade-in branch takes over on later frames.
                        currentState = newState;
                        currentState.Reset();
                        newState = null;
                    }
                }
                else
                {
                    fadeAlpha += (byte)(gameTime.ElapsedGameTime.Milliseconds * 0.6f);
                }

                // Rumble is stopped on every fade frame, so no vibration carries across a
                // transition.
                MIRIZORumbleEngine.GetInstance().StopAllRumbles();
                return true;
            }
            else if (fadeAlpha > 0)
            {
                if ((int)(fadeAlpha - (gameTime.ElapsedGameTime.Milliseconds * 0.6f)) <= 0)
                {
                    fadeAlpha = 0;
                }
                else
                {
                    fadeAlpha -= (byte)(gameTime.ElapsedGameTime.Milliseconds * 0.6f);
                }

                MIRIZORumbleEngine.GetInstance().StopAllRumbles();
                return true;
            }

            return false;
        }

        protected override void Draw(GameTime gameTime)
        {
            ResolutionHelper.BeginDraw();
            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.Clear(Color.Black);

            currentState.Draw(spriteBatch);

            // The overlay is drawn after the state, in its own batch, using the resolution matrix.
            // NonPremultiplied blending lets the alpha in the colour act as plain transparency
            // over the virtual 1280x720 area.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            spriteBatch.Draw(TextureEmpty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)fadeAlpha));
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// The level is loaded at once, even though the state swap is only queued. PlayLevel sets
        /// alpha to 255 while fadeOut is still true, so the next updateTransition swaps immediately
        /// and then fades in. The death and timer resets follow PlayLevel, whose death bookkeeping
        /// runs first.
        /// </summary>
        public static void StartNewGame()
        {
            Instance.ChangeGameState(GameState_Playing.GetInstance());
            GameState_Playing.GetInstance().Reset();
            PlayLevel<Level_1>();
            GameState_Playing.GetInstance().ResetDeaths();
            GameState_Playing.GetInstance().ResetTimer();
        }

        /// <summary>
        /// level uses the same indices that GetCurrentLevelNumber returns, and the two must stay in
        /// step. For example, 4 loads Level_12.
        /// </summary>
        public static void ResumeGame(int level, int deaths, int timer)
        {
            Instance.ChangeGameState(GameState_Playing.GetInstance());
            GameState_Playing.GetInstance().Reset();
            switch (level)
            {
                case 0:
                    PlayLevel<Level_1>();
                    break;
                case 1:
                    PlayLevel<Level_2>();
                    break;
                case 2:
                    PlayLevel<Level_3>();
                    break;
                case 3:
                    PlayLevel<Level_4>();
                    break;
                case 4:
                    PlayLevel<Level_12>();
                    break;
                case 5:
                    PlayLevel<Level_9>();
                    break;
                case 6:
                    PlayLevel<Level_17>();
                    break;
                case 7:
                    PlayLevel<Level_13>();
                    break;
                case 8:
                    PlayLevel<Level_15>();
                    break;
                case 9:
                    PlayLevel<Level_5>();
                    break;
                case 10:
                    PlayLevel<Level_8>();
                    break;


                // Any index outside 0-10 queues DemoOver in place of Playing and leaves
                // CurrentLevel unchanged. The deaths and timer below are still written.
                default:
                    Game1.Instance.ChangeGameState(GameState_DemoOver.GetInstance());
                    break;
            }

            // These lines run after PlayLevel, so they overwrite the suspended deaths and timer it
            // may have recorded with the values passed in.
            GameState_Playing.GetInstance().SavedDeaths = deaths;
            CurrentData.SuspendedInfo_Deaths = deaths;
            GameState_Playing.GetInstance().Timer = timer;
            CurrentData.SuspendedInfo_Timer = timer;

        }

        /// <summary>
        /// The level is created and populated first, because the music choice and the save
        /// bookkeeping both read its index through CurrentLevel.
        /// </summary>
        public static void PlayLevel<T>() where T : Level, new()
        {
            Level level = new T();
            CurrentLevel = level;
            CurrentLevel.PopulateLevel();

            // Every branch below replaces this value. With indices from -1 to 10, 0-5 and -1 give
            // m_level2 and 6-10 give m_level1; index 3, for example, plays m_level2.
            string music = "m_silence";
            int levelNum = Instance.GetCurrentLevelNumber();

            if (levelNum <= 5)
            {
                music = "m_level2";
            }
            else if (levelNum <= 10)
            {
                music = "m_level1";
            }
            else if (levelNum <= 15)
            {
                music = "m_level3";
            }
            else if (levelNum <= 20)
            {
                music = "m_level4";
            }
            else if (levelNum <= 25)
            {
                music = "m_level2";
            }
            else if (levelNum <= 30)
            {
                music = "m_level1";
            }
            else if (levelNum <= 35)
            {
                music = "m_level3";
            }
            else if (levelNum <= 40)
            {
                music = "m_level4";
            }
            else if (levelNum <= 45)
            {
                music = "m_level2";
            }
            else
            {
                music = "m_level1";
            }

            MIRIZOAudioEngine.GetInstance().PlayMusic(music);

            // Deaths from the level being left are folded into SavedDeaths before the per-level
            // count is cleared for the new level.
            GameState_Playing.GetInstance().SavedDeaths += GameState_Playing.GetInstance().DeathsThisLevel;
            GameState_Playing.GetInstance().DeathsThisLevel = 0;

            // Suspended progress is recorded only for indices above 0, so Level_1 (0) and unlisted
            // levels (-1) leave the save data unchanged.
            if (Instance.GetCurrentLevelNumber() > 0)
            {

                CurrentData.SuspendedInfo_Deaths = GameState_Playing.GetInstance().TotalDeaths;
                CurrentData.SuspendedInfo_LevelNumber = Instance.GetCurrentLevelNumber();
                CurrentData.SuspendedInfo_Timer = GameState_Playing.GetInstance().Timer;
            }
            // Forces the overlay to solid black, so the new level always appears through a
            // fade-in, even without a queued state change.
            Instance.FadeAlpha = 255;
        }

        /// <summary>
        /// Uses 'is' tests in order, so a subclass of a listed level returns the index of the first
        /// listed type it derives from. Null or unlisted levels give -1.
        /// </summary>
        public int GetCurrentLevelNumber()
        {
            if (CurrentLevel == null)
            {
                return -1;
            }
            else if (CurrentLevel is Level_1)
            {
                return 0;
            }
            else if (CurrentLevel is Level_2)
            {
                return 1;
            }
            else if (CurrentLevel is Level_3)
            {
                return 2;
            }
            else if (CurrentLevel is Level_4)
            {
                return 3;
            }
            else if (CurrentLevel is Level_12)
            {
                return 4;
            }
            else if (CurrentLevel is Level_9)
            {
                return 5;
            }
            else if (CurrentLevel is Level_17)
            {
                return 6;
            }
            else if (CurrentLevel is Level_13)
            {
                return 7;
            }
            else if (CurrentLevel is Level_15)
            {
                return 8;
            }
            else if (CurrentLevel is Level_5)
            {
                return 9;
            }
            else if (CurrentLevel is Level_8)
            {
                return 10;
            }
            else
            {
                return -1;
            }
        }
    }
}
