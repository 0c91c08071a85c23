/*
 * Shows a splash logo that fades in, starts the theme music once the audio wave bank is ready, and
 * after a fixed time switches to the main menu state. One lazily created instance is shared, and
 * Reset zeroes the timer that both Update and mainDraw read, so the fade and the switch stay in
 * step.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    public class GameState_Splash : GameState
    {
        /// <summary>
        /// Milliseconds on the splash before the switch to the main menu.
        /// </summary>
        private const int SPLASH_TIME = 2500;
        private static GameState_Splash instance;
        private Texture2D RENDALIXLogo;
        int splashTimer;
        /// <summary>
        /// Set once the theme starts, so later updates do not start it again.
        /// </summary>
        bool musicStarted;

        public static GameState_Splash GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Splash();
            }
            return instance;
        }

        private GameState_Splash()
        {

        }

        public override void Reset()
        {
            this.splashTimer = 0;
            base.Reset();
        }

        /// <summary>
        /// Content load for this game state
        /// </summary>
        protected override void loadContent()
        {
            this.RENDALIXLogo = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/logoRENDALIX");
            base.loadContent();
        }

        /// <summary>
        /// Updates this game state
        /// </summary>
        /// <param name="gameTime">Time passed since last update</param>
        protected override void Update(GameTime gameTime)
        {
            // Checked every update until the wave bank reports it is prepared.
            if (!this.musicStarted && MIRIZOAudioEngine.GetInstance().WaveBank.IsPrepared)
            {
                MIRIZOAudioEngine.GetInstance().PlayMusic("m_theme");
                this.musicStarted = true;
            }
            this.splashTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (this.splashTimer >= SPLASH_TIME)
            {
                Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws this game state
        /// </summary>
        /// <param name="spriteBatch">Sprite batch object used to draw objects</param>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            // Alpha is splashTimer / 2 - 250, clamped to 0–255: the logo stays invisible for the
            // first 500 ms, reaches 150 at 800 ms and is fully opaque from 1010 ms.
            spriteBatch.Draw(this.RENDALIXLogo, Vector2.Zero, new Color(255, 255, 255, (int)(byte)MathHelper.Clamp(this.splashTimer / 2 - 250, 0, 255)));
            spriteBatch.End();
            base.mainDraw(spriteBatch);
        }
    }
}
