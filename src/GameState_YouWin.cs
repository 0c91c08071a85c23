/*
 * Plays the game's ending sequence as a single shared state. A zooming pre-ending picture fades
 * out, a white screen fades away, and then lives-left and time stats fade in over one of three
 * ending pictures, picked from the total deaths. Update moves an integer phase forward, using
 * elapsed milliseconds for holds and fixed per-update steps for fades. mainDraw reads the same
 * scale and alpha fields, so the picture follows the phase. A fresh button or key press skips
 * ahead, and once the last phase is reached it records best scores, clears suspended progress,
 * saves and returns to the main menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    public class GameState_YouWin : GameState
    {
        /// <summary>
        /// Created on the first GetInstance call and reused after that, so the animation fields
        /// keep their values between visits until Reset clears them.
        /// </summary>
        private static GameState_YouWin instance;
        private SpriteFont scoreFont;
        private Texture2D scoreTitles;
        private Texture2D youWin;
        private Texture2D preEnd;
        private Texture2D endBad;
        private Texture2D endGood;
        private Texture2D endGreat;

        private bool shimmerPlayed = false;
        private bool cheerPlayed = false;

        /// <summary>
        /// Clamped to 0..2 by the EndingNumber setter.
        /// </summary>
        private int endingNumber;
        /// <summary>
        /// Runs from 0 to 6. Phases 0 and 1 zoom and fade the pre-ending picture, 2 holds, 3 fades
        /// the white overlay, 4 holds, 5 fades in the stats, and 6 holds the final frame.
        /// </summary>
        private int endingPhase;
        /// <summary>
        /// Milliseconds spent in the current timed phase. It is shared by phases 0, 2 and 4 and
        /// zeroed whenever the phase changes.
        /// </summary>
        private int endingTimer;
        private float pictureScale = 1.0f;
        private int preEndingAlpha = 255;
        private int endingWhiteAlpha = 255;
        private int endingStatsAlpha = 0;
        private Texture2D endingTexture = Game1.TextureEmpty;

        public static GameState_YouWin GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_YouWin();
            }

            return instance;
        }

        #region Constructor

        /// <summary>
        /// The base constructor calls the overridden loadContent before this body runs, so the
        /// textures are loaded before menuMusic is set.
        /// </summary>
        private GameState_YouWin():base()
        {
            menuMusic="m_endTheme";
        }

        #endregion
        #region methods and functions

        protected override void loadContent()
        {
            scoreFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/gameFont_med");
            scoreTitles = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/scoreTitles");
            youWin = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/youWin");
            preEnd = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/pre_end");
            endBad = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/end_bad");
            endGood = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/end_good");
            endGreat = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/end_best");

            base.loadContent();
        }

        /// <summary>
        /// Puts every animation field back to its starting value so the sequence replays from phase
        /// 0. The base Reset then clears any mini state, plays menuMusic and stops rumbles.
        /// </summary>
        public override void Reset()
        {
            endingPhase=0;
            endingTimer = 0;
            pictureScale = 1.0f;
            preEndingAlpha = 255;
            endingWhiteAlpha = 255;
            endingStatsAlpha = 0;
            shimmerPlayed = false;
            cheerPlayed = false;
            base.Reset();
        }

        public int EndingNumber
        {
            get { return endingNumber; }
            // For example, 5 becomes 2 and -1 becomes 0.
            set { endingNumber = (int)(MathHelper.Clamp(value, 0, 2) ); }
        }

        #endregion
        #region update and draw

        protected override void Update(GameTime gameTime)
        {
            if (endingPhase == 0)
            {
                // The zoom grows by a fixed amount per update, not per millisecond, so its speed
                // follows the update rate.
                pictureScale += 0.00025f;
                // This phase holds for 3000 ms of game time before the fade starts.
                endingTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (endingTimer >= 3000)
                {
                    endingPhase++;
                    endingTimer = 0;
                }
            }
            else if (endingPhase == 1)
            {
                // The flag keeps the sound to one play, even though this branch runs on every
                // update of phase 1.
                if (!shimmerPlayed)
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound("shimmer");
                    shimmerPlayed = true;
                }
                pictureScale += 0.00025f;
                // Starting from 255, it takes 128 updates to reach -1, which is then clamped to 0.
                preEndingAlpha -= 2;
                if (preEndingAlpha <= 0)
                {
                    endingPhase++;
                    preEndingAlpha = 0;
                }
            }
            else if (endingPhase == 2)
            {
                preEndingAlpha = 0;
                endingTimer += gameTime.ElapsedGameTime.Milliseconds;
                // A 100 ms pause between the picture fade and the white fade.
                if (endingTimer >= 100)
                {
                    endingPhase++;
                    endingTimer = 0;
                }
            }
            else if (endingPhase == 3)
            {
                if (!cheerPlayed)
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound("cheers");
                    cheerPlayed = true;
                }
                preEndingAlpha = 0;
                // 255 divides evenly by 3, so the white overlay reaches exactly 0 after 85
                // updates.
                endingWhiteAlpha -= 3;
                if (endingWhiteAlpha <= 0)
                {
                    endingPhase++;
                    endingWhiteAlpha = 0;
                }
            }
            else if (endingPhase == 4)
            {
                preEndingAlpha = 0;
                endingWhiteAlpha = 0;
                endingTimer += gameTime.ElapsedGameTime.Milliseconds;
                // The bare ending picture holds for 1500 ms before the stats appear.
                if (endingTimer >= 1500)
                {
                    endingPhase++;
                    endingTimer = 0;
                }
            }
            else if (endingPhase == 5)
            {
                preEndingAlpha = 0;
                endingWhiteAlpha = 0;
                // 51 updates of +5 take the stats from 0 to 255.
                endingStatsAlpha += 5;
                if (endingStatsAlpha >= 255)
                {
                    endingPhase++;
                    endingStatsAlpha = 255;
                }
            }
            else
            {
                // Phase 6 and later pins every alpha to its final value, which also finishes the
                // fades when a skip jumps straight here.
                preEndingAlpha = 0;
                endingWhiteAlpha = 0;
                endingStatsAlpha = 255;
            }

            // Each clause fires only on a press edge: down in Gps but not in Pgps, or down in Kbs
            // and up in Pkbs. Because && binds tighter than ||, each pair is tested as its own
            // unit.
            if (Game1.Gps.Buttons.A == ButtonState.Pressed && Game1.Pgps.Buttons.A != ButtonState.Pressed ||
                Game1.Gps.Buttons.B == ButtonState.Pressed && Game1.Pgps.Buttons.B != ButtonState.Pressed ||
                Game1.Gps.Buttons.X == ButtonState.Pressed && Game1.Pgps.Buttons.X != ButtonState.Pressed ||
                Game1.Gps.Buttons.Y == ButtonState.Pressed && Game1.Pgps.Buttons.Y != ButtonState.Pressed ||
                Game1.Gps.Buttons.Start == ButtonState.Pressed && Game1.Pgps.Buttons.Start != ButtonState.Pressed ||
                Game1.Gps.Buttons.Back == ButtonState.Pressed && Game1.Pgps.Buttons.Back != ButtonState.Pressed ||
                (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Kick) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Kick)) ||
                (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Jump) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Jump)) ||
                (Game1.Kbs.IsKeyDown(Keys.Space) && Game1.Pkbs.IsKeyUp(Keys.Space)) ||
                (Game1.Kbs.IsKeyDown(Keys.Escape) && Game1.Pkbs.IsKeyUp(Keys.Escape)) ||
                (Game1.Kbs.IsKeyDown(Keys.Enter) && Game1.Pkbs.IsKeyUp(Keys.Enter)))
            {
                // Skipping during phases 0 or 1 jumps to the pause, so the shimmer sound does not
                // play if the skip comes in phase 0.
                if (endingPhase < 2)
                {
                    endingPhase = 2;
                    endingTimer = 0;
                }
                else if (endingPhase < 6)
                {
                    // Skipping during phases 2 to 5 goes straight to the final frame, so the cheer
                    // sound is missed if phase 3 was never reached.
                    endingPhase = 6;
                    endingTimer = 0;
                }
                else
                {
                    // A lower time counts as better, so the run's Timer replaces the stored best
                    // only when it is smaller.
                    if (GameState_Playing.GetInstance().Timer < Game1.CurrentData.Score_BestTime)
                    {
                        Game1.CurrentData.Score_BestTime = GameState_Playing.GetInstance().Timer;
                    }

                    // Lives left are 100 minus total deaths. For example, 12 deaths gives 88,
                    // which is kept only if it beats the stored value.
                    if (100-GameState_Playing.GetInstance().TotalDeaths > Game1.CurrentData.Score_LivesLeft)
                    {
                        Game1.CurrentData.Score_LivesLeft = 100-GameState_Playing.GetInstance().TotalDeaths;
                    }

                    // The suspended-run fields are zeroed before Save, so the saved file no longer
                    // holds a run to resume.
                    Game1.CurrentData.SuspendedInfo_Timer = 0;
                    Game1.CurrentData.SuspendedInfo_LevelNumber = 0;
                    Game1.CurrentData.SuspendedInfo_Deaths = 0;
                    
                    MIRIZOSaveGameEngine.GetInstance().Save();

                    Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
                    MIRIZOAudioEngine.GetInstance().PlaySound("menu_no");

                }
            }

            base.Update(gameTime);
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            // Lives left of 6 or fewer shows the bad ending, 7 to 10 the good one, and more the
            // best. For example, 92 deaths gives 8 lives left, which is the good ending.
            if (100-GameState_Playing.GetInstance().TotalDeaths <= 6)
            {
                endingTexture = endBad;
            }
            else if (100-GameState_Playing.GetInstance().TotalDeaths <= 10)
            {
                endingTexture = endGood;
            }
            else
            {
                endingTexture = endGreat;
            }
            // The origin matches the position at the screen centre, so the picture is centred, and
            // for the pre-ending picture any scale zooms around the middle.
            spriteBatch.Draw(endingTexture, new Vector2(640, 360), null, Color.White, 0, new Vector2(640, 360), 1, SpriteEffects.None, 0);

            spriteBatch.Draw(scoreTitles, new Vector2(0, -6), new Color(255, 255, 255, (int)(byte)endingStatsAlpha));
            spriteBatch.Draw(youWin, new Vector2(0, -6), new Color(255, 255, 255, (int)(byte)endingStatsAlpha));
            drawStringWithBorder(spriteBatch, (100-GameState_Playing.GetInstance().TotalDeaths).ToString(), new Vector2(640, 485), new Color(91, 203, 255, (int)(byte)endingStatsAlpha), 4);
            drawStringWithBorder(spriteBatch, MIRIZOUtility.ConvertMillisecondsToTime(GameState_Playing.GetInstance().Timer), new Vector2(640, 600), new Color(91, 203, 255, (int)(byte)endingStatsAlpha), 4);

            // Draw order matters. The ending picture and stats go first, then the white overlay
            // and the pre-ending picture on top, so fading the top layers reveals the ones below.
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(0, 0, 1280, 720), new Color(255, 255, 255, (int)(byte)endingWhiteAlpha));
            spriteBatch.Draw(preEnd, new Vector2(640, 360), null, new Color(255, 255, 255, (int)(byte)preEndingAlpha), 0, new Vector2(640, 360), pictureScale, SpriteEffects.None, 0);

            spriteBatch.End();

            base.mainDraw(spriteBatch);
        }

        /// <summary>
        /// Draws a drop shadow, a four-way outline and then the text itself, each centred on the
        /// given position.
        /// </summary>
        private void drawStringWithBorder(SpriteBatch spriteBatch, String stringToDraw, Vector2 position, Color color, int borderAmount)
        {
            // The shadow sits borderAmount*2 left and down at half the text's alpha. With a border
            // of 4, that is 8 pixels each way.
            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw,
                position - new Vector2(borderAmount * 2, -borderAmount * 2),
                new Color(0, 0, 0, (int)(byte)(color.A * 0.5f)));

            // The outline copies use a quarter of each colour channel, truncated. For example,
            // (91, 203, 255) becomes (22, 50, 63).
            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw,
                position + new Vector2(borderAmount, 0),
                new Color((int)(color.R * 0.25f), (int)(color.G * 0.25f), (int)(color.B * 0.25f), color.A));

            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw,
                position - new Vector2(borderAmount, 0),
                new Color((int)(color.R * 0.25f), (int)(color.G * 0.25f), (int)(color.B * 0.25f), color.A));

            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw,
                position + new Vector2(0, borderAmount),
                new Color((int)(color.R * 0.25f), (int)(color.G * 0.25f), (int)(color.B * 0.25f), color.A));

            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw,
                position - new Vector2(0, borderAmount),
                new Color((int)(color.R * 0.25f), (int)(color.G * 0.25f), (int)(color.B * 0.25f), color.A));

            // The full-colour text is drawn last so it lies on top of the shadow and the outline.
            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw,
    position,
    color);
        }
        #endregion
    }
}
