/*
 * Credits screen: a singleton menu state that draws one full-screen texture. It returns to the
 * main menu when any of several gamepad buttons or keys is pressed. The private constructor sets
 * the music name once, and Update and mainDraw each finish by handing over to the GameState base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace DorroRix
{
    public class GameState_Credits : GameState
    {
        /// <summary>
        /// GetInstance creates this lazily, and the constructor is private, so every caller shares
        /// one object and its loaded texture.
        /// </summary>
        private static GameState_Credits instance;

        private Texture2D credits;
        
        public static GameState_Credits GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Credits();
            }
            return instance;
        }

        private GameState_Credits()
        {
            menuMusic = "m_theme";
        }

        protected override void loadContent()
        {
            credits = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/credits");

            //Trigger content loading after textures
            base.loadContent();
        }

        /// <summary>
        /// Any of six gamepad buttons or five keys exits. Each test needs the input pressed in Gps
        /// (down in Kbs) and not pressed in Pgps (up in Pkbs). Kick and jump come from
        /// Game1.CurrentData; Space, Escape and Enter are fixed.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            //Return to main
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
                // The state switch happens before the menu_no sound, and base.Update still runs on
                // this state afterwards.
                Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_no");
            }

            base.Update(gameTime);
        }
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // The image gets its own Begin/End pair with the resolution transform and point
            // sampling. That batch is closed before base.mainDraw is called.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            spriteBatch.Draw(credits, Vector2.Zero, Color.White);
            spriteBatch.End();
            base.mainDraw(spriteBatch);
        }
    }
}
