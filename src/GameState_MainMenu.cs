/*
 * Runs the title menu as one shared game state with six stacked entries cut from one sprite sheet.
 * The selected entry grows, brightens and wobbles, and the others ease back. Each Update frame
 * first advances the per-entry scale, colour and rotation arrays, then reads edge-triggered
 * keyboard and gamepad input to move ItemSelected or to act through chooseItem, which starts,
 * resumes or quits the game or switches to another state. The ItemSelected setter clamps the index
 * and owns the move sound and the random wobble direction, and mainDraw renders the arrays as
 * Update left them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    /// <summary>
    /// Main menu of the game
    /// </summary>
    public class GameState_MainMenu : GameState
    {
        private const int PURCHASE_ERROR_ALPHA_FADE = 4;
        private const int PURCHASE_ERROR_ALPHA = 500;

        private const int MAX_MENU_ITEM = 6;

        private const float MENU_SCALE_MIN = 0.9f;
        private const float MENU_SCALE_MAX = 1.4f;
        private const int MENU_COLOR_MIN = 128;
        private const int MENU_COLOR_MAX = 255;
        private const int MENU_ROTATION_DEG_MIN = -10;
        private const int MENU_ROTATION_DEG_MAX = 10;
        private const float MENU_ROTATION_LERP = 0.01f;

        private Vector2 MENU_COORD_TOPLEFT = new Vector2(370, 360);

        private static GameState_MainMenu instance;

        /// <summary>
        /// Created on the first request, so later calls return the same object with its selection
        /// and animation values carried over.
        /// </summary>
        public static GameState_MainMenu GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_MainMenu();
            }
            return instance;
        }


        private Texture2D menuSprites;
        private Texture2D menuSprites_trial;
        private Texture2D gameLogo;

        private Texture2D purchaseError;
        private int purchaseErrorAlpha;
        private int MENU_TEXTURE_COORD_TOP = 0;


        /// <summary>
        /// Starts on entry 1 (New game). Reset does not touch it, so returning to this menu keeps
        /// the last selected entry.
        /// </summary>
        private int itemSelected = 1;
        private float[] menuScale = new float[MAX_MENU_ITEM];
        private int[] menuColor = new int[MAX_MENU_ITEM];
        private bool rotatePositive = true;
        private float[] menuRotation = new float[MAX_MENU_ITEM];

        GameState_MainMenu()
        {
            menuMusic = "m_theme";
        }

        public override void Reset()
        {
            purchaseErrorAlpha = 0;
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                menuScale[i] = MENU_SCALE_MIN;
                menuColor[i] = MENU_COLOR_MIN;
                menuRotation[i] = 0;
            }
            base.Reset();
        }

        protected override void loadContent()
        {
            purchaseError = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/purchaseError");

            gameLogo = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/logo_demo");
            menuSprites = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/pc_menuSprites");
            menuSprites_trial = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/menuSprites_trial");

            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                menuScale[i] = MENU_SCALE_MIN;
                menuColor[i] = MENU_COLOR_MIN;
                menuRotation[i] = 0;
            }
            base.loadContent();
        }

        /// <summary>
        /// Index of the currently selected menu item
        /// </summary>
        public int ItemSelected
        {
            get
            {
                return itemSelected;
            }
            set
            {
                // Picks a fresh wobble direction only for a real move to another valid index. A
                // step past either end, such as -1 from the top, keeps the current direction.
                if (itemSelected != value && value >= 0 && value < MAX_MENU_ITEM)
                {
                    rotatePositive = MIRIZOUtility.GetRandomBool();
                }
                // Clamps to 0..5, so ItemSelected-- at index 0 yields 0 again, nothing changes and
                // no sound plays.
                int val = (int)MathHelper.Clamp(value, 0, MAX_MENU_ITEM - 1);

                if (itemSelected != val)
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound("menu_move");
                }

                itemSelected = val;
            }
        }

        protected override void Update(GameTime gameTime)
        {
            purchaseErrorAlpha = 0;
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                if (i == ItemSelected)
                {
                    // Each frame covers 10% of the remaining distance: scale 0.9 becomes 0.95, and
                    // colour 128 becomes 140 because the int cast truncates 140.7. The same
                    // truncation holds the colour at 246, where the step is below 1.
                    menuScale[i] = MathHelper.Lerp(menuScale[i], MENU_SCALE_MAX, 0.1f);
                    menuColor[i] = (int)MathHelper.Lerp(menuColor[i], MENU_COLOR_MAX, 0.1f);

                    if (rotatePositive)
                    {
                        menuRotation[i] = MathHelper.Lerp(menuRotation[i], MENU_ROTATION_DEG_MAX, MENU_ROTATION_LERP);
                        // Lerp only approaches ±10 and never reaches it, so the direction flips
                        // once the tilt passes 7.5 degrees. A test against the full 10 would never
                        // pass, and the entry would just lean to one side.
                        if (menuRotation[i] > MENU_ROTATION_DEG_MAX * 0.75f)
                        {
                            rotatePositive = !rotatePositive;
                        }
                    }
                    else
                    {
                        menuRotation[i] = MathHelper.Lerp(menuRotation[i], MENU_ROTATION_DEG_MIN, MENU_ROTATION_LERP);
                        if (menuRotation[i] < MENU_ROTATION_DEG_MIN * 0.75f)
                        {
                            rotatePositive = !rotatePositive;
                        }
                    }
                }
                else
                {
                    menuScale[i] = MathHelper.Lerp(menuScale[i], MENU_SCALE_MIN, 0.1f);
                    menuColor[i] = (int)MathHelper.Lerp(menuColor[i], MENU_COLOR_MIN, 0.1f);
                    // Unselected entries ease back toward zero tilt at 4% per frame and snap to
                    // exactly 0 under a quarter degree, which the lerp alone would never reach.
                    menuRotation[i] = MathHelper.Lerp(menuRotation[i], 0, 0.04f);
                    if (Math.Abs(menuRotation[i]) < 0.25f)
                    {
                        menuRotation[i] = 0;
                    }
                }
            }


            // Each input counts only on the frame it changes: pressed in Gps but not in Pgps, or
            // the stick crossing 0.5. Holding a direction therefore moves one step, not one per
            // frame.
            if (
                Game1.Gps.DPad.Up == ButtonState.Pressed && Game1.Pgps.DPad.Up != ButtonState.Pressed
                || Game1.Gps.ThumbSticks.Left.Y >= 0.5f && Game1.Pgps.ThumbSticks.Left.Y < 0.5f
                || Game1.Kbs.IsKeyDown(Keys.W) && Game1.Pkbs.IsKeyUp(Keys.W)
                || Game1.Kbs.IsKeyDown(Keys.Up) && Game1.Pkbs.IsKeyUp(Keys.Up)
                )
            {
                ItemSelected--;
            }

            if (
                Game1.Gps.DPad.Down == ButtonState.Pressed && Game1.Pgps.DPad.Down != ButtonState.Pressed
                || Game1.Gps.ThumbSticks.Left.Y <= -0.5f && Game1.Pgps.ThumbSticks.Left.Y > -0.5f
                || Game1.Kbs.IsKeyDown(Keys.S) && Game1.Pkbs.IsKeyUp(Keys.S)
                || Game1.Kbs.IsKeyDown(Keys.Down) && Game1.Pkbs.IsKeyUp(Keys.Down)
                )
            {
                ItemSelected++;
            }

            // Confirm accepts gamepad A or Start, the two keys stored in CurrentData, Space, or
            // Enter, each edge-triggered as above.
            if (
                Game1.Gps.Buttons.A == ButtonState.Pressed && Game1.Pgps.Buttons.A != ButtonState.Pressed
                || Game1.Gps.Buttons.Start == ButtonState.Pressed && Game1.Pgps.Buttons.Start != ButtonState.Pressed
                || Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Kick) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Kick)
                || Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Jump) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Jump)
                || Game1.Kbs.IsKeyDown(Keys.Space) && Game1.Pkbs.IsKeyUp(Keys.Space)
                || Game1.Kbs.IsKeyDown(Keys.Enter) && Game1.Pkbs.IsKeyUp(Keys.Enter)
                )
            {
                chooseItem();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Respond to choosing an option selection
        /// </summary>
        private void chooseItem()
        {
            // The confirm sound plays before every choice, Quit included. The switch needs no
            // default because the setter keeps the index within 0..5.
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_ok");
            switch (ItemSelected)
            {
                case 0://Resume game
                    // Resumes from the level number, death count and timer stored in CurrentData.
                    Game1.ResumeGame(Game1.CurrentData.SuspendedInfo_LevelNumber,
                        Game1.CurrentData.SuspendedInfo_Deaths,
                        Game1.CurrentData.SuspendedInfo_Timer);
                    break;
                case 1://New game
                    Game1.StartNewGame();
                    break;
                case 2://Hi scores
                    Game1.Instance.ChangeGameState(GameState_HiScores.GetInstance());
                    break;
                case 3://Options
                    Game1.Instance.ChangeGameState(GameState_Options.GetInstance());
                    break;
                case 4://Credits
                    Game1.Instance.ChangeGameState(GameState_Credits.GetInstance());
                    break;
                case 5://Quit
                    Game1.Instance.Exit();
                    break;
            }
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // NonPremultiplied blending makes the alpha in each Color drive transparency,
            // PointClamp samples without filtering, and the ResolutionHelper matrix is applied to
            // every draw in the batch.
            spriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.NonPremultiplied,
                SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone,
                null, ResolutionHelper.getTransformationMatrix()
                );

            //Background:
            spriteBatch.Draw(menuBG, Vector2.Zero, Color.White);

            spriteBatch.Draw(gameLogo, Vector2.Zero, Color.White);

            //Menu items:
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                // Origin (270, 29) is the frame centre, so the position adds half of the 540x58
                // frame and scale and tilt pivot on the middle. Rows sit 50 pixels apart, so
                // scaled entries overlap. Example: entry 2 uses source y 116 and is centred at
                // (640, 489).
                spriteBatch.Draw(menuSprites, MENU_COORD_TOPLEFT + new Vector2(540 / 2, 58 / 2 + (58 - 8) * i), new Rectangle(0, MENU_TEXTURE_COORD_TOP + 58 * i, 540, 58), new Color(menuColor[i], menuColor[i], menuColor[i]), MathHelper.ToRadians(menuRotation[i]), new Vector2(270, 58 / 2), menuScale[i], SpriteEffects.None, 0);
            }

            //Purchase error:
            spriteBatch.Draw(purchaseError, Vector2.Zero, new Color(255, 255, 255, (int)MathHelper.Clamp(purchaseErrorAlpha, 0, 255)));

            spriteBatch.End();

            base.mainDraw(spriteBatch);
        }

    }
}
