/*
 * Runs the in-game play state as a lazily created singleton: loadContent fetches fonts and the
 * sky, cloud and tileset textures, Update advances the run timer, leaf spawns and cloud scroll,
 * then runs either the game-over sequence or the player, camera, level, entities and particles,
 * and mainDraw renders the world in a camera-transformed batch and then a screen-space overlay
 * batch. Deaths are split into savedDeaths and deathsThisLevel, each clamped to 0–100, and their
 * sum reaching 100 switches both Update and mainDraw into game over. Once the level reports clear,
 * per-frame counters grow and spin the level-clear banner, and BeginningLevel must be called to
 * restore them before the next level's banner.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace DorroRix
{
    public class GameState_Playing : GameState
    {
        /// <summary>
        /// Multiplied into levelClearScale once per update frame while the level is clear; from the
        /// start value 0.01, 0.01 × 1.25^n first reaches 1.25 at n = 22 frames, so the grow-in is
        /// frame-based, not time-based.
        /// </summary>
        private const float LEVEL_CLEAR_SCALE_FACTOR = 1.25f;
        private const float LEVEL_CLEAR_SCALE_MAX = 1.25f;
        /// <summary>
        /// Degrees added per update frame; from BeginningLevel's -90 the banner reaches 0 after 20
        /// frames and is then held there.
        /// </summary>
        private const float LEVEL_CLEAR_ROTATION_SPEED = 4.5f;
        /// <summary>
        /// Spawn interval is 1000 / LEAVES_PER_SEC in integer milliseconds, so 2 gives one leaf
        /// every 500 ms.
        /// </summary>
        private const int LEAVES_PER_SEC = 2;
        /// <summary>
        /// Pixels per update frame; cloudX wraps back by 1280 once it passes 1280.
        /// </summary>
        private const float CLOUDS_SCROLL_SPEED = 0.75f;
        /// <summary>
        /// Single shared instance created on first GetInstance call; the private constructor keeps
        /// other code from making more.
        /// </summary>
        private static GameState_Playing instance;
        private SpriteFont levelClearFont;
        private Texture2D levelBackground_BG;
        private Texture2D levelBackground_FG;
        private Texture2D levelClear;
        private Texture2D gameOver;
        private int timer;
        private float levelClearScale = 0.01f;
        private float levelClearRotation_Deg = -180f;
        /// <summary>
        /// Deaths carried over from earlier levels; Reset leaves it alone, and only ResetDeaths
        /// clears it.
        /// </summary>
        private int savedDeaths;
        private int deathsThisLevel;
        /// <summary>
        /// Milliseconds since the game-over sequence began, capped at 6000; it gates input (from
        /// 1000), the menu exit (from 3000) and both fade alphas in mainDraw.
        /// </summary>
        private int gameOverTimer;
        /// <summary>
        /// Accumulates elapsed milliseconds and is set back to 0 on each spawn, so any overshoot
        /// past the interval is dropped rather than carried.
        /// </summary>
        private int leafSpawnTimer;
        private float cloudX;

        private Texture2D bg_sunrise;
        private Texture2D bg_midday;
        private Texture2D bg_sunset;
        private Texture2D bg_night;

        private Texture2D clouds_sunrise;
        private Texture2D clouds_midday;
        private Texture2D clouds_sunset;
        private Texture2D clouds_night;

        private Texture2D tileset_sun;
        private Texture2D tileset_day;
        private Texture2D tileset_night;

        /// <summary>
        /// Chosen afresh every draw from the level number, so these start as Game1.TextureEmpty
        /// only until the first mainDraw.
        /// </summary>
        private Texture2D currentClouds = Game1.TextureEmpty;
        private Texture2D currentSky = Game1.TextureEmpty;
        private Texture2D currentTiles = Game1.TextureEmpty;

        private RenderTarget2D renderTarget;

        private MIRIZOEntityEngine entityEngine;
        private MIRIZOParticleEngine particleEngine;
        private IJCHUDEngine hudEngine;

        public static GameState_Playing GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Playing();
            }
            return instance;
        }

        /// <summary>
        /// Private so the singleton in GetInstance is the only way to obtain this state; it also
        /// sets the base-class flag miniGameStatesAllowed to true.
        /// </summary>
        private GameState_Playing()
        {
            miniGameStatesAllowed = true;
        }

        protected override void loadContent()
        {
            // The three engines are fetched as their own singletons and cached for use in Update
            // and mainDraw.
            entityEngine = MIRIZOEntityEngine.GetInstance();
            particleEngine = MIRIZOParticleEngine.GetInstance();
            hudEngine = IJCHUDEngine.GetInstance();
            Game1.Instance.Content.Load<Texture2D>("Sprites/Player/playerSprites");
            levelClearFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/gameFont_med");
            levelBackground_BG = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/background_BG");
            levelBackground_FG = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/background_FG");

            bg_sunrise = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/bg_sunrise");
            bg_midday = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/bg_midday");
            bg_sunset = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/bg_sunset");
            bg_night = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/bg_night");

            clouds_sunrise = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/clouds_sunrise");
            clouds_midday = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/clouds_midday");
            clouds_sunset = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/clouds_sunrise"); // sneaky flip
            clouds_night = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/clouds_night");

            tileset_sun = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/tileset_sun");
            tileset_day = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/tileset_day");
            tileset_night = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/tileset_day"); // there's no night tile set so we'll just use the day one
            levelClear = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/levelClear");
            gameOver = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/gameOver");
            // The render target is sized to the virtual resolution, not the back buffer.
            renderTarget = new RenderTarget2D(Game1.Instance.GraphicsDevice, ResolutionHelper.VIRTUAL_WIDTH, ResolutionHelper.VIRTUAL_HEIGHT);
            base.loadContent();
        }

        /// <summary>
        /// Clamps to 0 through 18,000,000 ms (1000 × 60 × 60 × 5); Update adds each frame's
        /// milliseconds through this setter, so the clamp applies there too.
        /// </summary>
        public int Timer { get { return timer; } set { timer = value; if (timer < 0) { timer = 0; } if (timer > 1000 * 60 * 60 * 5) { timer = 1000 * 60 * 60 * 5; } } } //5 hours is max bc why not. 
        /// <summary>
        /// Clamped to 0–100, so TotalDeaths can reach at most 200, while 100 is already enough to
        /// trigger game over.
        /// </summary>
        public int SavedDeaths { get { return savedDeaths; } set { savedDeaths = value; if (savedDeaths < 0) { savedDeaths = 0; } if (savedDeaths >= 100) { savedDeaths = 100; } } }
        public int DeathsThisLevel { get { return deathsThisLevel; } set { deathsThisLevel = value; if (deathsThisLevel < 0) { deathsThisLevel = 0; } if (deathsThisLevel >= 100) { deathsThisLevel = 100; } } }
        /// <summary>
        /// The value every game-over check and the level-clear counts are computed from.
        /// </summary>
        public int TotalDeaths { get { return SavedDeaths + DeathsThisLevel; } }
        /// <summary>
        /// Clears only per-level state: the game-over timer, this level's deaths, any mini state
        /// and active rumbles; savedDeaths and Timer survive and have their own reset methods.
        /// </summary>
        public override void Reset()
        {
            gameOverTimer = 0;
            deathsThisLevel = 0;
            SetMiniState(null);
            MIRIZORumbleEngine.GetInstance().StopAllRumbles();
        }
        public void ResetDeaths()
        {
            savedDeaths = 0;
        }
        public void ResetTimer()
        {
            Timer = 0;
        }
        /// <summary>
        /// Must run before a level starts so the level-clear banner grows and spins in again;
        /// otherwise it stays at full scale and 0 degrees from the previous clear.
        /// </summary>
        public void BeginningLevel()
        {
            levelClearScale = 0.01f;
            levelClearRotation_Deg = -90;
        }
        /// <summary>
        /// Only moves the camera to the player, without advancing the player, level, entities or
        /// timers.
        /// </summary>
        public override void MinimalUpdate(GameTime gameTime)
        {
            Game1.Camera.Update(Game1.Player.Center);
            base.MinimalUpdate(gameTime);
        }
        protected override void Update(GameTime gameTime)
        {
            // ElapsedGameTime.Milliseconds is the millisecond component of the TimeSpan (0–999),
            // which the Timer setter then clamps.
            Timer += gameTime.ElapsedGameTime.Milliseconds;
            leafSpawnTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (leafSpawnTimer >= 1000 / LEAVES_PER_SEC)
            {
                leafSpawnTimer = 0;
                // Leaves start at a random x across the camera view and at the view top shifted
                // down by the vertical padding; the velocity is a random direction between 190 and
                // 210 scaled by 0.8 to 3.1 (Next(8, 32) × 0.1).
                particleEngine.MakeP_FallingLeaf(new Vector2(Game1.RandomNumber.Next(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Right), Game1.Camera.ViewArea.Top + Game1.Camera.ViewArea_PaddingV),
                    MIRIZOUtility.GetRandomVector2(190, 210) * Game1.RandomNumber.Next(8, 32) * 0.1f);
            }
            cloudX += CLOUDS_SCROLL_SPEED;
            if (cloudX > 1280.0f)
            {
                cloudX -= 1280f;
            }
            // Game-over branch: it ends in an early return, so the player, camera, level and
            // entities freeze while particles keep moving.
            if (TotalDeaths >= 100)
            {
                if (gameOverTimer < 6000)
                {
                    // Counts up and is capped at 6000; for example after 2000 ms the game-over
                    // image has faded to alpha 100 while the black overlay is still at 0.
                    gameOverTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (gameOverTimer >= 6000)
                    {
                        gameOverTimer = 6000;
                    }
                }
                if (gameOverTimer >= 1000)
                {
                    // Each test is edge-triggered, true only on the frame a button or key goes
                    // from released (previous state) to pressed, so a held button cannot fire
                    // twice.
                    if (Game1.Gps.Buttons.A == ButtonState.Pressed && Game1.Pgps.Buttons.A != ButtonState.Pressed ||
                        Game1.Gps.Buttons.B == ButtonState.Pressed && Game1.Pgps.Buttons.B != ButtonState.Pressed ||
                        Game1.Gps.Buttons.X == ButtonState.Pressed && Game1.Pgps.Buttons.X != ButtonState.Pressed ||
                        Game1.Gps.Buttons.Y == ButtonState.Pressed && Game1.Pgps.Buttons.Y != ButtonState.Pressed ||
                        Game1.Gps.Buttons.Start == ButtonState.Pressed && Game1.Pgps.Buttons.Start != ButtonState.Pressed ||
                        Game1.Gps.Buttons.Back == ButtonState.Pressed && Game1.Pgps.Buttons.Back != ButtonState.Pressed ||
                        Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Kick) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Kick) ||
                        Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Jump) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Jump) ||
                        Game1.Kbs.IsKeyDown(Keys.Space) && Game1.Pkbs.IsKeyUp(Keys.Space) ||
                        Game1.Kbs.IsKeyDown(Keys.Enter) && Game1.Pkbs.IsKeyUp(Keys.Enter) ||
                        Game1.Kbs.IsKeyDown(Keys.Escape) && Game1.Pkbs.IsKeyUp(Keys.Escape))
                    {
                        // A press from 3000 ms on leaves for the main menu; an earlier press jumps
                        // the timer to 6000, finishing both fades at once so the next press exits.
                        if (gameOverTimer >= 3000)
                        {
                            Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
                        }
                        else
                        {
                            gameOverTimer = 6000;
                        }
                    }
                }
                MIRIZOParticleEngine.Update(gameTime.ElapsedGameTime.Milliseconds);
                base.Update(gameTime);
                return;
            }
            // After a clear the player is neither updated nor drawn, while level, entities and
            // particles keep running.
            if (!Game1.CurrentLevel.IsLevelClear)
            {
                Game1.Player.Update(gameTime.ElapsedGameTime.Milliseconds);
            }
            Game1.Camera.Update(Game1.Player.Center);
            Game1.CurrentLevel.Update(gameTime.ElapsedGameTime.Milliseconds);
            entityEngine.Update(gameTime);
            MIRIZOParticleEngine.Update(gameTime.ElapsedGameTime.Milliseconds);
            if (Game1.CurrentLevel.IsLevelClear)
            {
                // Grows the banner geometrically until it crosses the cap; the crossing frame
                // clamps it and does the splash, which then cannot repeat until BeginningLevel
                // drops the scale again.
                if (levelClearScale < LEVEL_CLEAR_SCALE_MAX)
                {
                    levelClearScale *= LEVEL_CLEAR_SCALE_FACTOR;
                    if (levelClearScale >= LEVEL_CLEAR_SCALE_MAX)
                    {
                        levelClearScale = LEVEL_CLEAR_SCALE_MAX;
                        float SplashAmount = 16;
                        for (int i = 0; i < SplashAmount; i++)
                        {
                            // Sixteen clouds leave the view centre, each the up vector (0, -1)
                            // rotated a further 22.5 degrees (360 / 16 × i), making an even ring.
                            particleEngine.MakeP_LevelClearCloud(new Vector2(Game1.Camera.ViewArea.Center.X, Game1.Camera.ViewArea.Center.Y),
                                Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(MathHelper.ToRadians(360f / SplashAmount * i))));
                        }
                        MIRIZOAudioEngine.GetInstance().PlaySound("boing");
                    }
                }
                levelClearRotation_Deg += LEVEL_CLEAR_ROTATION_SPEED;
                if (levelClearRotation_Deg >= 0f)
                {
                    levelClearRotation_Deg = 0f;
                }
            }
            base.Update(gameTime);
        }
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            Game1.Instance.GraphicsDevice.Clear(Color.Black);

            // Levels are grouped in bands of five that cycle sunrise, day, sunset, night through
            // level 40, then sunrise for 41–45 and day for everything above; for example level 12
            // falls in the sunset band.
            int levelNumber = Game1.Instance.GetCurrentLevelNumber();
            if (levelNumber <= 5)
            { //SUNRISE
                currentClouds = clouds_sunrise;
                currentSky = bg_sunrise;
                currentTiles = tileset_sun;
            }
            else if (levelNumber <= 10)
            { //DAY
                currentClouds = clouds_midday;
                currentSky = bg_midday;
                currentTiles = tileset_day;
            }
            else if (levelNumber <= 15)
            { //SUNSET
                currentClouds = clouds_sunset;
                currentSky = bg_sunset;
                currentTiles = tileset_sun;
            }
            else if (levelNumber <= 20)
            { //NIGHT
                currentClouds = clouds_night;
                currentSky = bg_night;
                currentTiles = tileset_night;
            }
            else if (levelNumber <= 25)
            { //SUNRISE
                currentClouds = clouds_sunrise;
                currentSky = bg_sunrise;
                currentTiles = tileset_sun;
            }
            else if (levelNumber <= 30)
            { //DAY
                currentClouds = clouds_midday;
                currentSky = bg_midday;
                currentTiles = tileset_day;
            }
            else if (levelNumber <= 35)
            { //SUNSET
                currentClouds = clouds_sunset;
                currentSky = bg_sunset;
                currentTiles = tileset_sun;
            }
            else if (levelNumber <= 40)
            { //NIGHT
                currentClouds = clouds_night;
                currentSky = bg_night;
                currentTiles = tileset_night;
            }
            else if (levelNumber <= 45)
            { //SUNRISE
                currentClouds = clouds_sunrise;
                currentSky = bg_sunrise;
                currentTiles = tileset_sun;
            }
            else
            { //DAY
                currentClouds = clouds_midday;
                currentSky = bg_midday;
                currentTiles = tileset_day;
            }
            // World pass: the camera transform is combined with the resolution transform and
            // sprites are sorted back to front by layer depth.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None,
                RasterizerState.CullNone, null, Game1.Camera.GetTransformation() * ResolutionHelper.getTransformationMatrix());

            
            Color skyColor = new Color(208, 208, 208);

            // The sky fills the camera view inset by ViewArea_PaddingV on every side, slightly
            // darkened by the 224 tint.
            spriteBatch.Draw(currentSky, new Rectangle(Game1.Camera.ViewArea.Left + Game1.Camera.ViewArea_PaddingV, Game1.Camera.ViewArea.Top + Game1.Camera.ViewArea_PaddingV,
                Game1.Camera.ViewArea.Width - Game1.Camera.ViewArea_PaddingV * 2, Game1.Camera.ViewArea.Height - Game1.Camera.ViewArea_PaddingV * 2), new Color(224, 224, 224));

            // Three copies of the clouds sit at cloudX minus one virtual width, at cloudX and at
            // cloudX plus one virtual width, so the strip stays continuous as cloudX wraps.
            spriteBatch.Draw(currentClouds, new Vector2(cloudX - ResolutionHelper.VIRTUAL_WIDTH, 0), null, skyColor);
            spriteBatch.Draw(currentClouds, new Vector2(cloudX, 0), null, skyColor);
            spriteBatch.Draw(currentClouds, new Vector2(cloudX + ResolutionHelper.VIRTUAL_WIDTH, 0), null, skyColor);

            // Background tiles go before the level, entities and player, and foreground tiles
            // after them, so the foreground grid covers the actors.
            MIRIZOUtility.DrawTiles(spriteBatch, Game1.CurrentLevel.Grid_BG, currentTiles, Game1.TILE_SIZE, Color.White);
            Game1.CurrentLevel.Draw(spriteBatch);
            entityEngine.Draw(spriteBatch);
            if (!Game1.CurrentLevel.IsLevelClear)
            {
                Game1.Player.Draw(spriteBatch);
            }
            MIRIZOUtility.DrawTiles(spriteBatch, Game1.CurrentLevel.Grid_FG, currentTiles, Game1.TILE_SIZE, Color.White);
            MIRIZOParticleEngine.Draw(spriteBatch);
            if (Game1.CurrentLevel != null && !Game1.CurrentLevel.IsLevelClear)
            {
                Game1.CurrentLevel.DrawTutorials(spriteBatch);
            }
            spriteBatch.End();
            // Overlay pass uses only the resolution transform, so these draws are in fixed
            // virtual-screen coordinates regardless of the camera.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default,
                RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            if (TotalDeaths >= 100)//they lose, they migrate.
            {
                // Black overlay alpha is (gameOverTimer − 3000) × 0.1 clamped to 0–255, starting
                // at 3000 ms and fully opaque by 5550 ms; the game-over image uses the same
                // formula from 1000 ms and is opaque by 3550 ms.
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(0, 0, ResolutionHelper.VIRTUAL_WIDTH, ResolutionHelper.VIRTUAL_HEIGHT),
                    new Color(0, 0, 0, (int)(byte)MathHelper.Clamp((gameOverTimer - 3000) * 0.1f, 0, 255)));
                spriteBatch.Draw(gameOver, Vector2.Zero, new Color(255, 255, 255, (int)(byte)MathHelper.Clamp((gameOverTimer - 1000) * 0.1f, 0, 255)));
            }
            else if (Game1.CurrentLevel.IsLevelClear)
            {
                // Half-transparent strip behind the two count lines drawn at y 550 and 600.
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(0, 515, 1280, 120), new Color(0, 0, 0, 128));
                // The banner rotates and scales around texture point (320, 160), placed at the
                // horizontal centre of the virtual screen, 300 pixels down.
                spriteBatch.Draw(levelClear, new Vector2(ResolutionHelper.VIRTUAL_WIDTH / 2, 300), null,
                    Color.White, MathHelper.ToRadians(levelClearRotation_Deg), new Vector2(320, 160), levelClearScale, SpriteEffects.None, 0);
                int critters = 100 - TotalDeaths;
                Color critterColor = getColorFromInt(critters);
                // The two lines appear in turn, 1000 and 1500 ms into the level's completion
                // timer.
                if (Game1.CurrentLevel.LevelCompleteTimer >= 1000)
                {
                    drawStringWithBorder(spriteBatch, critters + " CRITTERS REMAIN", new Vector2(ResolutionHelper.VIRTUAL_WIDTH / 2, 550), critterColor, 4);
                }
                // Example: with 30 total deaths and a target of 50 this gives 100 − 30 − 50 + 10 =
                // 30, shown in green, while 70 critters remain.
                int extras = 100 - TotalDeaths - Game1.CurrentLevel.TargetLivesOnceComplete + 10;
                Color extrasColor = getColorFromInt(extras);
                if (Game1.CurrentLevel.LevelCompleteTimer >= 1500)
                {
                    drawStringWithBorder(spriteBatch, "(" + extras + " ARE EXPENDABLE)", new Vector2(ResolutionHelper.VIRTUAL_WIDTH / 2, 600), extrasColor, 4);
                }
            }
            else
            {
                hudEngine.Draw(spriteBatch);
            }

            spriteBatch.End();
            base.mainDraw(spriteBatch);
        }
        /// <summary>
        /// Maps a count to green for 10 or more, yellow for 0 to 9 and red below 0.
        /// </summary>
        private Color getColorFromInt(int number)
        {
            if (number >= 10)
            {
                return new Color(64, 192, 0);
            }
            else if (number >= 0)
            {
                return new Color(224, 224, 0);
            }
            else
            {
                return new Color(255, 0, 0);
            }
        }
        /// <summary>
        /// Draws six copies: a half-transparent black shadow offset left and down by twice
        /// borderAmount (8 pixels each way for 4), four outline copies shifted borderAmount along
        /// each axis in a quarter-brightness tint, then the text itself on top.
        /// </summary>
        private void drawStringWithBorder(SpriteBatch spriteBatch, string stringToDraw, Vector2 position, Color color, int borderAmount)
        {
            MIRIZOUtility.DrawStringCentered(spriteBatch, levelClearFont, stringToDraw, position - new Vector2(borderAmount * 2, -borderAmount * 2), new Color(0, 0, 0, 128));
            // Quarter brightness truncates each channel, so green (64, 192, 0) becomes (16, 48,
            // 0).
            MIRIZOUtility.DrawStringCentered(spriteBatch, levelClearFont, stringToDraw, position + new Vector2(borderAmount, 0), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, levelClearFont, stringToDraw, position - new Vector2(borderAmount, 0), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, levelClearFont, stringToDraw, position + new Vector2(0, borderAmount), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, levelClearFont, stringToDraw, position - new Vector2(0, borderAmount), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, levelClearFont, stringToDraw, position, color);
        }
    }
}
