/*
 * Defines a level as three tile grids (background, collision, foreground) plus start and end
 * points, music, camera offset and zoom, which subclasses fill in. PopulateLevel clears entities
 * and particles, scans the collision grid for start, end and crumbly-block markers, puts the
 * player on the start point and then starts the level. Each Update checks whether the player has
 * reached the end, emits sparkles there, animates tiles and runs the completion timer. Reaching
 * the end spawns the end cutscene; once CutsceneHasFinished has been called, a fresh press of an
 * accepted button or key calls goToNextLevel.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    public class Level
    {
        /// <summary>
        /// With integer division, 1000 / 6 gives a sparkle at the end point about every 166 ms.
        /// </summary>
        private const int END_SHINES_PER_SEC = 6;
        /// <summary>
        /// Animated tiles advance one frame every 1000 / 3 = 333 ms.
        /// </summary>
        private const int FRAMES_PER_SEC = 3;

        /// <summary>
        /// Protected, so subclasses can change these targets; this class only exposes them
        /// read-only.
        /// </summary>
        protected int targetDeathsToComplete = 2;
        public int TargetDeathsToComplete { get { return targetDeathsToComplete; } }
        protected int targetLivesOnceComplete = 100;
        public int TargetLivesOnceComplete { get { return targetLivesOnceComplete; } }

        private string xmlAssetName = "";

        protected Texture2D tileSet;
        protected Texture2D entityTexture;
        /// <summary>
        /// These 2x2 grids are placeholders for subclasses to replace; the first index is the row
        /// and the second the column, because world positions are built as new Vector2(y, x).
        /// </summary>
        protected int[,] grid_BG = new int[2, 2];
        protected int[,] grid_Collision = new int[2, 2];
        protected int[,] grid_FG = new int[2, 2];
        /// <summary>
        /// A level that sets no music uses the "m_silence" cue, which the audio engine also uses
        /// for silence.
        /// </summary>
        protected string music = "m_silence";
        protected Vector2 startVector = Vector2.Zero;
        protected Vector2 endVector = Vector2.Zero;
        protected Vector2 cameraOffset = Vector2.Zero;
        protected float levelZoom = 0.8f;

        public Level()
        {
            // Starts both textures as Game1.TextureEmpty, so there is always a texture to draw
            // until a subclass assigns its own.
            tileSet = Game1.TextureEmpty;
            entityTexture = Game1.TextureEmpty;
        }

        /// <summary>
        /// Builds the map path from the content root, a backslash, the asset name and the ".tmx"
        /// extension.
        /// </summary>
        public string XMLAssetName { get { return Game1.Instance.Content.RootDirectory + "\\" + xmlAssetName + ".tmx"; } }
        public Texture2D TileSet { get { return tileSet; } }
        public Texture2D EntityTexture { get { return entityTexture; } }
        public int[,] Grid_BG { get { return grid_BG; } }
        public int[,] Grid_Collision { get { return grid_Collision; } }
        public int[,] Grid_FG { get { return grid_FG; } }
        public string Music { get { return music; } }
        public Vector2 StartVector { get { return startVector; } }
        public Vector2 EndVector { get { return endVector; } }
        public Vector2 CameraOffset { get { return cameraOffset; } }
        public float LevelZoom { get { return levelZoom; } }

        /// <summary>
        /// Set once by levelComplete, which stops the end cutscene from spawning again on later
        /// frames.
        /// </summary>
        private bool isLevelClear = false;
        public bool IsLevelClear { get { return isLevelClear; } }

        /// <summary>
        /// Blocks moving to the next level until CutsceneHasFinished sets it.
        /// </summary>
        private bool isCutsceneFinished = false;

        private float endShinyTimer = 0;
        private float tileAnimTimer = 0;
        /// <summary>
        /// Counts milliseconds after the level is cleared and stops at 2000.
        /// </summary>
        public int LevelCompleteTimer = 0;

        public virtual void PopulateLevel()
        {
            // Clearing first keeps a repopulated level from stacking duplicate crumbly blocks and
            // leftover particles.
            MIRIZOEntityEngine.ClearEntities();
            MIRIZOParticleEngine.ResetParticles();
            // If no cell holds 2, the start stays at Zero; if several do, the last one scanned
            // wins, and the same goes for 3 and the end point.
            startVector = Vector2.Zero;

            for (int y = 0; y < grid_Collision.GetLength(1); y++)
            {
                for (int x = 0; x < grid_Collision.GetLength(0); x++)
                {
                    if (grid_Collision[x, y] == 2)
                    {
                        // For example, grid_Collision[3, 5] == 2 gives (5 * TILE_SIZE + TILE_SIZE
                        // / 2, 3 * TILE_SIZE + TILE_SIZE / 2), the centre of column 5, row 3.
                        startVector = new Vector2(y, x) * Game1.TILE_SIZE + new Vector2(Game1.TILE_SIZE) * 0.5f;
                    }
                    if (grid_Collision[x, y] == 3)
                    {
                        endVector = new Vector2(y, x) * Game1.TILE_SIZE + new Vector2(Game1.TILE_SIZE) * 0.5f;
                    }
                    if (grid_Collision[x, y] == 9)
                    {
                        // Cell 9 spawns a crumbly block whose centre is half a pixel above the
                        // cell centre, because the vertical offset uses TILE_SIZE - 1.
                        MIRIZOEntityEngine.MakeGenericEntity<CrumblyBlock>(new Vector2(y, x) * Game1.TILE_SIZE + new Vector2(Game1.TILE_SIZE, Game1.TILE_SIZE - 1) * 0.5f, Vector2.Zero);
                    }
                }
            }

            // The player is placed only after the whole scan, so the final start point is used.
            Game1.Player.Center = startVector;
            Game1.Player.Velocity = Vector2.Zero;

            GameState_Playing.GetInstance().BeginningLevel();
        }

        public virtual void Update(float elapsedTimeMilliseconds)
        {
            // Winning
            if ((Game1.Player.Center - EndVector).Length() < Game1.TILE_SIZE * 0.5f)
            {
                // Counts as a win when the player's centre is less than half a tile from the end
                // point; levelComplete does nothing after its first call.
                levelComplete();
            }
             

            endShinyTimer += elapsedTimeMilliseconds;
            if (endShinyTimer >= 1000 / END_SHINES_PER_SEC)
            {
                MIRIZOParticleEngine.GetInstance().MakeP_Shiny(EndVector);
                // Resetting to 0 discards any leftover time instead of carrying it into the next
                // interval.
                endShinyTimer = 0;
            }

            animateTiles(elapsedTimeMilliseconds);

            // The cast drops fractional milliseconds, and the clamp keeps the timer at exactly
            // 2000.
            if (IsLevelClear && LevelCompleteTimer < 2000)
            {
                LevelCompleteTimer += (int)elapsedTimeMilliseconds;
                if (LevelCompleteTimer >= 2000)
                {
                    LevelCompleteTimer = 2000;
                }
            }

            // should be the last thing in our method
            if (isCutsceneFinished &&
                (Game1.Gps.Buttons.A == ButtonState.Pressed && Game1.Pgps.Buttons.A == ButtonState.Released ||
                Game1.Gps.Buttons.B == ButtonState.Pressed && Game1.Pgps.Buttons.B == ButtonState.Released ||
                Game1.Gps.Buttons.X == ButtonState.Pressed && Game1.Pgps.Buttons.X == ButtonState.Released ||
                Game1.Gps.Buttons.Y == ButtonState.Pressed && Game1.Pgps.Buttons.Y == ButtonState.Released ||
                Game1.Gps.Buttons.Start == ButtonState.Pressed && Game1.Pgps.Buttons.Start == ButtonState.Released ||
                Game1.Gps.Buttons.Back == ButtonState.Pressed && Game1.Pgps.Buttons.Back == ButtonState.Released ||
                Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Kick) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Kick) ||
                Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Jump) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Jump) ||
                Game1.Kbs.IsKeyDown(Keys.Space) && Game1.Pkbs.IsKeyUp(Keys.Space) ||
                Game1.Kbs.IsKeyDown(Keys.Enter) && Game1.Pkbs.IsKeyUp(Keys.Enter) ||
                Game1.Kbs.IsKeyDown(Keys.Escape) && Game1.Pkbs.IsKeyUp(Keys.Escape)))
            {
                // Each button or key counts only on the frame it goes down: down in the current
                // state (Gps, Kbs) and up in the previous one (Pgps, Pkbs). The accepted keys are
                // the configured kick and jump keys plus Space, Enter and Escape.
                goToNextLevel();
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // Both markers come from 56x56 regions of the particle texture, drawn around their
            // centres at scale 2.25: the start marker 40 px below the start point, the end marker
            // 24 px above the end point.
            spriteBatch.Draw(MIRIZOParticleEngine.ParticleTexture, StartVector + new Vector2(0, 40), new Rectangle(256, 0, 56, 56), Color.White, 0, new Vector2(28, 28), 2.25f, SpriteEffects.None, 0);
            spriteBatch.Draw(MIRIZOParticleEngine.ParticleTexture, EndVector + new Vector2(0, -24), new Rectangle(200, 0, 56, 56), Color.White, 0, new Vector2(28, 28), 2.25f, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Empty hook that subclasses override to draw tutorial graphics.
        /// </summary>
        public virtual void DrawTutorials(SpriteBatch spriteBatch)
        {
        }
        
        private void animateTiles(float elapsedTimeMilliseconds)
        {

            tileAnimTimer += elapsedTimeMilliseconds;
            if (tileAnimTimer >= 1000 / FRAMES_PER_SEC)
            {
                // The bounds come from the collision grid, so grid_FG and grid_BG must be at least
                // that size or indexing throws.
                for (int y = 0; y < Grid_Collision.GetLength(1); y++)
                {
                    for (int x = 0; x < Grid_Collision.GetLength(0); x++)
                    {
                        // Foreground tiles 15 to 18 loop 15, 16, 17, 18, 15: for example 18
                        // becomes 19 and wraps back to 15.
                        if (grid_FG[x, y] >= 15 && grid_FG[x, y] <= 18)
                        {
                            grid_FG[x, y]++;
                            if (grid_FG[x, y] > 18)
                            {
                                grid_FG[x, y] = 15;
                            }

                            // On each frame step, each of these tiles has a one-in-three chance of
                            // emitting an ember 0 to 63 px across and 0 to 31 px down from its
                            // top-left corner.
                            if (Game1.RandomNumber.Next(0, 3) == 0)
                            {
                                MIRIZOParticleEngine.GetInstance().MakeP_Embers(new Vector2(y, x) * Game1.TILE_SIZE + new Vector2(Game1.RandomNumber.Next(0, 64), Game1.RandomNumber.Next(0, 32)));
                            }
                        }
                        // Background tiles 87 to 90 loop the same way; 90 becomes 91 and wraps to
                        // 87, so the 97 to 100 check below never matches it.
                        if (grid_BG[x, y] >= 87 && grid_BG[x, y] <= 90)
                        {
                            grid_BG[x, y]++;
                            if (grid_BG[x, y] > 90)
                            {
                                grid_BG[x, y] = 87;
                            }
                        }
                        if (grid_BG[x, y] >= 97 && grid_BG[x, y] <= 100)
                        {
                            grid_BG[x, y]++;
                            if (grid_BG[x, y] > 100)
                            {
                                grid_BG[x, y] = 97;
                            }
                        }
                        // Foreground tile 81 is not animated, but on each step it has a
                        // one-in-eight chance of dripping blood from 16 to 47 px across and 48 to
                        // 63 px down.
                        if (grid_FG[x, y] == 81)
                        {
                            if (Game1.RandomNumber.Next(0, 8) == 0)
                            {
                                MIRIZOParticleEngine.GetInstance().MakeP_BloodDrip(new Vector2(y, x) * Game1.TILE_SIZE + new Vector2(Game1.RandomNumber.Next(16, 48), Game1.RandomNumber.Next(48, 64)));
                            }
                        }
                    }
                }

                tileAnimTimer = 0;
            }

        }

        /// <summary>
        /// Spawns the end cutscene at the end point and passes it the player's BodyX and facing
        /// direction.
        /// </summary>
        private void levelComplete()
        {
            if (!isLevelClear)
            {
                LevelEnd_Cutscene lecs = MIRIZOEntityEngine.MakeGenericEntity<LevelEnd_Cutscene>(EndVector, Vector2.Zero);
                lecs.AssignInfo(Game1.Player.BodyX, Game1.Player.IsFacingRight);
                isLevelClear = true;
            }
        }
        
        /// <summary>
        /// Only unlocks advancing; the level changes on the next newly pressed accepted input in
        /// Update.
        /// </summary>
        public void CutsceneHasFinished()
        {
            isCutsceneFinished = true;
        }

        protected virtual void goToNextLevel()
        {
            // By default this restarts at Level_1; each level subclass can override it to choose
            // what comes next.
            Game1.PlayLevel<Level_1>();
        }
    }
}
