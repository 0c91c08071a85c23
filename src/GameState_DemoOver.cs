/*
 * Singleton game state that shows a full-screen demo-over image and waits for a button or key
 * press. Update compares Game1.Gps with Game1.Pgps and Game1.Kbs with Game1.Pkbs, so only a press
 * that began this frame counts. Any face button, Start, Back, the configured kick or jump key,
 * Space, Escape or Enter requests the main menu, plays a sound and saves the game. The texture is
 * loaded in loadContent and drawn in a sprite batch of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    /// <summary>
    /// A state designating the demo is over.
    /// </summary>
    public class GameState_DemoOver : GameState
    {
        #region Static Members
        /// <summary>
        /// Created lazily on the first GetInstance call; the constructor is private, so this is the
        /// only way to obtain the state.
        /// </summary>
        static GameState_DemoOver instance;
        public static GameState_DemoOver GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_DemoOver();
            }
            return instance;
        }
        #endregion

        #region Private Members
            Texture2D demoOver;
        #endregion

        #region Init

        // CONSTRUCTOR (Singleton)
        private GameState_DemoOver()
        {
            // Sets the base state's menuMusic field to the theme track key.
            menuMusic = "m_theme";
        }


        protected override void loadContent()
        {

            demoOver = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/demoOver");
            base.loadContent();
        }

        #endregion

        #region Update and Draw

        protected override void Update(GameTime gameTime)
        {
            // Check to return to the main menu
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
                // Go to main menu
                Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_no");
                MIRIZOSaveGameEngine.GetInstance().Save();
            }


            base.Update(gameTime);
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // Uses point sampling and ResolutionHelper's transformation matrix for the image drawn
            // at (0, 0); the batch ends before base.mainDraw, so drawing there is outside this
            // batch.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            spriteBatch.Draw(demoOver, new Vector2(0, 0), Color.White);
            spriteBatch.End();
            base.mainDraw(spriteBatch);
        }

        #endregion
    }
}
