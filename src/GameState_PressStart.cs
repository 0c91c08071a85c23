/*
 * Title screen state, reached through one lazily created instance, that loads its textures, swings
 * a prompt back and forth and draws background, logo and prompt. Update eases menuRotation between
 * the degree limits and then asks Game1 to switch to the main menu state. mainDraw shows the
 * prompt only once the screen fade has reached zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    public class GameState_PressStart : GameState
    {
        #region Constants
        const int MENU_ROTATION_DEG_MIN = -10;
        const int MENU_ROTATION_DEG_MAX = 10;
        /// <summary>
        /// Fraction of the remaining distance covered per Update; swinging from 0 toward 10, the
        /// value goes to 0.1, then 0.199.
        /// </summary>
        const float MENU_ROTATION_LERP = 0.01f;
        #endregion

        #region Singleton...
        private static GameState_PressStart instance;
        /// <summary>
        /// The constructor is private, so this is the only way to get the state; the first call
        /// creates it and later calls return the same object.
        /// </summary>
        public static GameState_PressStart GetInstance()
        {
            if (instance == null)
                instance = new GameState_PressStart();
            return instance;
        }
        #endregion

        #region Members
        Texture2D menuSprites;

        Texture2D gameLogo;
        Texture2D credits;

        int loadTimer;

        //Rotation Data
        private float menuRotation = 0;
        bool rotatePositive = true;
        #endregion

        private GameState_PressStart()
        {
            menuMusic = "m_theme";
        }

        #region Overridden Methods
        protected override void loadContent()
        {
            credits = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/credits");
            gameLogo = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/logo");
            menuSprites = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/pc_menuSprites");
            base.loadContent();
        }

        protected override void Update(GameTime gameTime)
        {
            //for the menuRotation animation...
            if (rotatePositive)
            {
                menuRotation = MathHelper.Lerp(menuRotation, MENU_ROTATION_DEG_MAX, MENU_ROTATION_LERP);
                // Lerp only approaches its target and never reaches it, so the direction flips
                // once the value is within 2.5 degrees of the limit, above 7.5 here.
                if (menuRotation > MENU_ROTATION_DEG_MAX - 2.5f)
                    rotatePositive = !rotatePositive;
            }
            else
            {
                menuRotation = MathHelper.Lerp(menuRotation, MENU_ROTATION_DEG_MIN, MENU_ROTATION_LERP);
                if (menuRotation < MENU_ROTATION_DEG_MIN + 2.5f)
                    rotatePositive = !rotatePositive;
            }

            Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied,
            SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone,
            null, ResolutionHelper.getTransformationMatrix());


            spriteBatch.Draw(menuBG, Vector2.Zero, Color.White);
            spriteBatch.Draw(gameLogo, Vector2.Zero, Color.White);


            if (Game1.Instance.FadeAlpha <= 0)
            {
                // Origin (270, 29) is the centre of the 540-by-58 source rectangle, so the prompt
                // rotates and scales by 1.5 about its centre at (649, 596); loadTimer picks
                // between two rows of the sheet.
                if (loadTimer <= 0)
                    spriteBatch.Draw(menuSprites, new Vector2(379, 567) + new Vector2(270, 29), new Rectangle(0, 348, 540, 58), Color.White, MathHelper.ToRadians(menuRotation), new Vector2(270, 29), 1.5f, SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(menuSprites, new Vector2(379, 567) + new Vector2(270, 29), new Rectangle(0, 870, 540, 58), Color.White, MathHelper.ToRadians(menuRotation), new Vector2(270, 29), 1.5f, SpriteEffects.None, 0);
            }
            spriteBatch.End();
            base.mainDraw(spriteBatch);
        }
        #endregion
    }
}
