/*
 * A singleton game state that draws a screen-calibration prompt: a white frame around a grey
 * panel, both centred at (640, 360), with five lines of black instructions on it. Its Update does
 * not read input; each call sets the render-target scale to 1.0 and switches the game to the
 * main-menu state.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace DorroRix
{
    public class GameState_CalibrateScreen : GameState
    {
        /// <summary>
        /// Initializes the singleton instance
        /// </summary>
        public static GameState_CalibrateScreen GetInstance()
        {
            // The instance is created on the first call and reused afterwards; with the
            // constructor private, this is the only way to get one.
            if (instance == null)
            {
                instance = new GameState_CalibrateScreen();
            }
            return instance;
        }
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static GameState_CalibrateScreen instance;

        private SpriteFont calibrationFont;

        /// <summary>
        /// Consturctor
        /// </summary>
        private GameState_CalibrateScreen() { }

        /// <summary>
        /// Loads content
        /// </summary>
        protected override void loadContent()
        {
            // mainDraw uses this font, so content must be loaded before the first draw.
            calibrationFont = Game1.Instance.Content.Load<SpriteFont>(@"Fonts/gameFont_med");
            base.loadContent();
        }

        protected override void Update(GameTime gameTime)
        {
            // The scale is set before the state change, so the main menu starts with a scale of
            // 1.0.
            Game1.CurrentData.RenderTargetScale = 1.0f;
            Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
            base.Update(gameTime);
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            // This is the white quad; its scale is multiplied by RenderTargetScale, so the frame
            // grows or shrinks with that setting.
            spriteBatch.Draw(Game1.TextureEmpty,
                new Vector2(640, 360),
                null,
                new Color(255, 255, 255),
                0.0f,
                Vector2.One,
                new Vector2(640, 360) * Game1.CurrentData.RenderTargetScale,
                SpriteEffects.None, 0.0f);
            // The grey quad is drawn after the white one with a scale 16 smaller on each axis, so
            // it covers all but a white rim around the panel's edge.
            spriteBatch.Draw(Game1.TextureEmpty,
                new Vector2(640, 360),
                null,
                new Color(128, 128, 128),
                0.0f, Vector2.One,
                new Vector2(640 - 16, 360 - 16) * Game1.CurrentData.RenderTargetScale,
                SpriteEffects.None, 0.0f);

            // The first four lines sit 40 units apart (y 240 to 360), and the last line is set
            // lower at 440.
            MIRIZOUtility.DrawStringCentered(spriteBatch, calibrationFont, "USE THE THUMBSTICK TO", new Vector2(640, 240), Color.Black);
            MIRIZOUtility.DrawStringCentered(spriteBatch, calibrationFont, "ADJUST THE SCREEN", new Vector2(640, 280), Color.Black);
            MIRIZOUtility.DrawStringCentered(spriteBatch, calibrationFont, "UNTIL YOU CAN VIEW", new Vector2(640, 320), Color.Black);
            MIRIZOUtility.DrawStringCentered(spriteBatch, calibrationFont, "THE WHITE BORDER", new Vector2(640, 360), Color.Black);
            MIRIZOUtility.DrawStringCentered(spriteBatch, calibrationFont, "THEN PRESS START", new Vector2(640, 440), Color.Black);
            spriteBatch.End();

            base.mainDraw(spriteBatch);
        }
    }
}
