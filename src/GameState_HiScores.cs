/*
 * Shows the saved best run on a high-score screen until any newly pressed pad button or one of
 * several keys sends the player back to the main menu. A single instance is created lazily through
 * GetInstance. loadContent loads a font and two overlay images before deferring to the base state.
 * mainDraw layers the menu background, the overlays and two bordered values. The values are the
 * lives left and the formatted best time, or "NO SCORE" in both slots when no time above zero is
 * stored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DorroRix
{
    public class GameState_HiScores : GameState
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards, so fields loaded here
        /// persist across visits to the screen.
        /// </summary>
        private static GameState_HiScores instance;
        private SpriteFont scoreFont;
        private Texture2D scoreTitles;
        private Texture2D hiScore;

        public static GameState_HiScores GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_HiScores();
            }
            return instance;
        }

        private GameState_HiScores()
        {
            menuMusic = "m_theme";
        }

        protected override void loadContent()
        {
            scoreFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/gameFont_med");
            scoreTitles = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/scoreTitles");
            hiScore = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/records");
            base.loadContent();
        }
        protected override void Update(GameTime gameTime)
        {
            // Each test is edge-triggered: the button or key must be down in the current state
            // (Gps, Kbs) and not down in the previous one (Pgps, Pkbs). A held key therefore
            // returns to the menu only once.
            if ((Game1.Gps.Buttons.A == ButtonState.Pressed && Game1.Pgps.Buttons.A != ButtonState.Pressed) ||
                (Game1.Gps.Buttons.B == ButtonState.Pressed && Game1.Pgps.Buttons.B != ButtonState.Pressed) ||
                (Game1.Gps.Buttons.X == ButtonState.Pressed && Game1.Pgps.Buttons.X != ButtonState.Pressed) ||
                (Game1.Gps.Buttons.Y == ButtonState.Pressed && Game1.Pgps.Buttons.Y != ButtonState.Pressed) ||
                (Game1.Gps.Buttons.Start == ButtonState.Pressed && Game1.Pgps.Buttons.Start != ButtonState.Pressed) ||
                (Game1.Gps.Buttons.Back == ButtonState.Pressed && Game1.Pgps.Buttons.Back != ButtonState.Pressed) ||
                (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Kick) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Kick)) ||
                (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Jump) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Jump)) ||
                (Game1.Kbs.IsKeyDown(Keys.Space) && Game1.Pkbs.IsKeyUp(Keys.Space)) ||
                (Game1.Kbs.IsKeyDown(Keys.Escape) && Game1.Pkbs.IsKeyUp(Keys.Escape)) ||
                (Game1.Kbs.IsKeyDown(Keys.Enter) && Game1.Pkbs.IsKeyUp(Keys.Enter)))
            {
                Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_no");
            }
            base.Update(gameTime);
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // PointClamp gives nearest-neighbour sampling. The resolution matrix scales every
            // position below, so they are in that transformed space, not raw window pixels.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            spriteBatch.Draw(menuBG, Vector2.Zero, Color.White);

            // Both overlays share the same offset, so they stack exactly over the background.
            spriteBatch.Draw(scoreTitles, new Vector2(0, -6), Color.White);
            spriteBatch.Draw(hiScore, new Vector2(0, -6), Color.White);

            // A best time of zero or less counts as no record, and then even the lives value is
            // hidden.
            if (Game1.CurrentData.Score_BestTime <= 0)
            {
                drawStringWithBorder(spriteBatch, "NO SCORE" , new Vector2(640, 485), new Color(91, 203, 255), 4);
                drawStringWithBorder(spriteBatch, "NO SCORE" , new Vector2(640, 600), new Color(91, 203, 255), 4);
            }
            else
            {
                drawStringWithBorder(spriteBatch, Game1.CurrentData.Score_LivesLeft.ToString(), new Vector2(640, 485), new Color(91, 203, 255), 4);
                drawStringWithBorder(spriteBatch, MIRIZOUtility.ConvertMillisecondsToTime(Game1.CurrentData.Score_BestTime), new Vector2(640, 600), new Color(91, 203, 255), 4);
            }

            spriteBatch.End();
            base.mainDraw(spriteBatch);
        }

        /// <summary>
        /// Draws in six passes, each later pass landing on top of the earlier ones. First comes a
        /// half-transparent black shadow at position minus (2b, -2b), which with b = 4 is 8 left
        /// and 8 down. Next come four outline copies shifted b along each axis. Last is the text
        /// itself.
        /// </summary>
        private void drawStringWithBorder(SpriteBatch spriteBatch, string stringToDraw, Vector2 position, Color color, int borderAmount)
        {
            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw, position - new Vector2(borderAmount*2,-borderAmount * 2), new Color(0, 0, 0, 128));
            // The outline colour keeps a quarter of each channel, truncated by the byte cast. For
            // (91, 203, 255) that gives (22, 50, 63).
            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw, position +new Vector2(borderAmount, 0), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw, position -new Vector2(borderAmount, 0), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw, position + new Vector2(0, borderAmount), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw, position - new Vector2(0, borderAmount), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, scoreFont, stringToDraw, position, color);
        }
    }
}
