/*
 * Runs the settings screen as one shared game state with four rows: effects volume, music volume,
 * a tutorial on/off switch and an entry that opens key configuration. Update animates the rows the
 * way the main menu does and moves the selection up or down. Left and right go to moveLeft and
 * moveRight, which change the selected row's value in Game1.CurrentData and push volumes to the
 * audio engine, and confirm goes to chooseItem. Backing out through goBack saves that data and
 * returns to the main menu. mainDraw reads the same CurrentData values each frame to size the
 * volume bars and pick the ON or OFF label.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    /// <summary>
    /// Options menu
    /// </summary>
    public class GameState_Options : GameState
    {
        private const int MAX_MENU_ITEM = 4;

        private const float MENU_SCALE_MIN = 1.0f;
        private const float MENU_SCALE_MAX = 1.5f;
        private const int MENU_COLOR_MIN = 128;
        private const int MENU_COLOR_MAX = 255;
        private const int MENU_ROTATION_DEG_MIN = -10;
        private const int MENU_ROTATION_DEG_MAX = 10;
        private const float MENU_ROTATION_LERP = 0.01f;

        private Vector2 MENU_COORD_TOPLEFT = new Vector2(202, 379);

        private static GameState_Options instance;

        /// <summary>
        /// Built on the first request and reused afterwards, so the arrays and selection persist
        /// between visits until Reset runs.
        /// </summary>
        public static GameState_Options GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Options();
            }
            return instance;
        }


        private SpriteFont optionFont;

        private Texture2D options;
        private Texture2D menuSprites;

        /// <summary>
        /// The options rows start 638 pixels down the same pc_menuSprites sheet the main menu
        /// loads, and each row is 58 pixels tall.
        /// </summary>
        private int MENU_TEXTURE_COORD_TOP = 638;

        private int itemSelected;
        private float[] menuScale = new float[MAX_MENU_ITEM];
        private int[] menuColor = new int[MAX_MENU_ITEM];
        private bool rotatePositive = true;
        private float[] menuRotation = new float[MAX_MENU_ITEM];

        GameState_Options()
        {
            menuMusic = "m_theme";
        }

        public override void Reset()
        {
            // Unlike the main menu, the cursor goes back to the top row (effects volume) whenever
            // the state is reset.
            itemSelected = 0;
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
            optionFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/gameFont_med");

            options = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/options");
            menuSprites = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/pc_menuSprites");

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
                // Same rule as the main menu: a new random wobble direction only on a real move to
                // an index in 0..3. Clamping turns a step past either end into no change and no
                // sound.
                if (itemSelected != value && value >= 0 && value < MAX_MENU_ITEM)
                {
                    rotatePositive = MIRIZOUtility.GetRandomBool();
                }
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
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                if (i == ItemSelected)
                {
                    menuScale[i] = MathHelper.Lerp(menuScale[i], MENU_SCALE_MAX, 0.1f);
                    menuColor[i] = (int)MathHelper.Lerp(menuColor[i], MENU_COLOR_MAX, 0.1f);

                    if (rotatePositive)
                    {
                        menuRotation[i] = MathHelper.Lerp(menuRotation[i], MENU_ROTATION_DEG_MAX, MENU_ROTATION_LERP);
                        // The flip happens at 7.5 degrees because the 1% lerp never actually
                        // reaches 10.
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
                    // Unselected rows level out at 4% per frame and snap to 0 below a quarter
                    // degree.
                    menuRotation[i] = MathHelper.Lerp(menuRotation[i], 0, 0.04f);
                    if (Math.Abs(menuRotation[i]) < 0.25f)
                    {
                        menuRotation[i] = 0;
                    }
                }
            }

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

            // Left and right are edge-triggered like up and down. The stick counts only on the
            // frame X crosses -0.5 or 0.5.
            if (
                Game1.Gps.DPad.Left == ButtonState.Pressed && Game1.Pgps.DPad.Left != ButtonState.Pressed
                || Game1.Gps.ThumbSticks.Left.X <= -0.5f && Game1.Pgps.ThumbSticks.Left.X > -0.5f
                || Game1.Kbs.IsKeyDown(Keys.A) && Game1.Pkbs.IsKeyUp(Keys.A)
                || Game1.Kbs.IsKeyDown(Keys.Left) && Game1.Pkbs.IsKeyUp(Keys.Left)
                )
            {
                moveLeft();
            }
            if (
                Game1.Gps.DPad.Right == ButtonState.Pressed && Game1.Pgps.DPad.Right != ButtonState.Pressed
                || Game1.Gps.ThumbSticks.Left.X >= 0.5f && Game1.Pgps.ThumbSticks.Left.X < 0.5f
                || Game1.Kbs.IsKeyDown(Keys.D) && Game1.Pkbs.IsKeyUp(Keys.D)
                || Game1.Kbs.IsKeyDown(Keys.Right) && Game1.Pkbs.IsKeyUp(Keys.Right)
                )
            {
                moveRight();
            }

            // Back, B or Escape leave through goBack. This test runs before the confirm test in
            // the same frame.
            if (
                Game1.Gps.Buttons.Back == ButtonState.Pressed && Game1.Pgps.Buttons.Back != ButtonState.Pressed
                || Game1.Gps.Buttons.B == ButtonState.Pressed && Game1.Pgps.Buttons.B != ButtonState.Pressed
                || Game1.Kbs.IsKeyDown(Keys.Escape) && Game1.Pkbs.IsKeyUp(Keys.Escape)
                )
            {
                goBack();
            }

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
        /// Respond to moving to the left on an option selection
        /// </summary>
        private void moveLeft()
        {
            // Effects volume is kept as a whole number and passed to the engine divided by 10, so
            // a stored 7 becomes 0.7. The fire sound plays at once so the new level can be heard.
            if (ItemSelected == 0)
            {
                Game1.CurrentData.SFXVolume--;
                MIRIZOAudioEngine.GetInstance().SetSFXVolume(Game1.CurrentData.SFXVolume / 10.0f);

                MIRIZOAudioEngine.GetInstance().PlaySound("fire");
            }
            else if (ItemSelected == 1)
            {
                // Music volume uses the same divide-by-10 scale but plays no preview sound.
                Game1.CurrentData.MusicVolume--;
                MIRIZOAudioEngine.GetInstance().SetMusicVolume(Game1.CurrentData.MusicVolume / 10.0f);
            }
            else if (ItemSelected == 2)
            {
                // Left and right both flip the tutorial switch, so either direction toggles it.
                Game1.CurrentData.ShowTutorials = !Game1.CurrentData.ShowTutorials;
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_move");
            }
        }
        /// <summary>
        /// Respond to moving to the right on an option selection
        /// </summary>
        private void moveRight()
        {
            if (ItemSelected == 0)
            {
                // Mirrors moveLeft one step up, with no bound applied here. The bar in mainDraw
                // grows 32 pixels per step, so a value of 10 fills its 320-pixel inner width.
                Game1.CurrentData.SFXVolume++;
                MIRIZOAudioEngine.GetInstance().SetSFXVolume(Game1.CurrentData.SFXVolume / 10.0f);

                MIRIZOAudioEngine.GetInstance().PlaySound("fire");
            }
            else if (ItemSelected == 1)
            {
                Game1.CurrentData.MusicVolume++;
                MIRIZOAudioEngine.GetInstance().SetMusicVolume(Game1.CurrentData.MusicVolume / 10.0f);
            }
            else if (ItemSelected == 2)
            {
                Game1.CurrentData.ShowTutorials = !Game1.CurrentData.ShowTutorials;
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_move");
            }
        }
        /// <summary>
        /// Respond to choosing an option selection
        /// </summary>
        private void chooseItem()
        {
            // Confirm acts only on rows 2 and 3. On the volume rows it does nothing and plays no
            // sound, and on row 2 it toggles the switch just as left or right would.
            if (ItemSelected == 2)
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_move");
                Game1.CurrentData.ShowTutorials = !Game1.CurrentData.ShowTutorials;
            }

            if (ItemSelected == 3)
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_ok");
                // Key configuration opens without saving. In this screen only goBack calls Save.
                Game1.Instance.ChangeGameState(GameState_KeyConfig.GetInstance());
            }
        }

        /// <summary>
        /// Goes to the previous menu
        /// </summary>
        private void goBack()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_no");
            // Saving before the state change writes out any volume and tutorial changes made here.
            // Back always leads to the main menu, whichever state opened this screen.
            MIRIZOSaveGameEngine.GetInstance().Save();
            Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
        }


        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.NonPremultiplied,
                SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone,
                null, ResolutionHelper.getTransformationMatrix()
                );

            //Background:
            spriteBatch.Draw(menuBG, Vector2.Zero, Color.White);
            spriteBatch.Draw(options, Vector2.Zero, Color.White);

            // Each volume bar is three tinted rectangles of Game1.TextureEmpty: a dark 336x56
            // frame, a light 320x40 inset 8 pixels in, and a white fill 32 pixels wide per volume
            // step, so 5 fills 160 pixels. The bars sit at x 707, level with the first two menu
            // rows at y 379 and 437.
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(707, 379, 336, 56), new Color(0, 81, 118));
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(707 + 8, 379 + 8, 336 - 16, 56 - 16), new Color(91, 202, 254));
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(707 + 8, 379 + 8, Game1.CurrentData.SFXVolume * 32, 56 - 16), new Color(255, 255, 255));

            // The music bar has the same layout one 58-pixel row lower.
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(707, 379 + 58, 336, 56), new Color(0, 81, 118));
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(707 + 8, 379 + 58 + 8, 336 - 16, 56 - 16), new Color(91, 202, 254));
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(707 + 8, 379 + 58 + 8, Game1.CurrentData.MusicVolume * 32, 56 - 16), new Color(255, 255, 255));

            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                // Rows are 58 apart with no gap, unlike the 50-pixel spacing of the main menu. The
                // centre origin makes scale and tilt pivot on each row's middle.
                spriteBatch.Draw(menuSprites, MENU_COORD_TOPLEFT + new Vector2(540 / 2, 58 / 2 + 58 * i), new Rectangle(0, MENU_TEXTURE_COORD_TOP + 58 * i, 540, 58), new Color(menuColor[i], menuColor[i], menuColor[i]), MathHelper.ToRadians(menuRotation[i]), new Vector2(270, 58 / 2), menuScale[i], SpriteEffects.None, 0);
            }

            if (Game1.CurrentData.ShowTutorials)
            {
                // The label is centred at y 524, the middle of row 2 (379 + 116 + 29), beside the
                // tutorial entry.
                drawStringWithBorder(spriteBatch, "ON", new Vector2(875, 379 + 58 * 2 + 58 / 2), new Color(64, 192, 0), 4);
            }
            else
            {
                drawStringWithBorder(spriteBatch, "OFF", new Vector2(875, 379 + 58 * 2 + 58 / 2), new Color(255, 0, 0), 4);
            }

            spriteBatch.End();

            base.mainDraw(spriteBatch);

        }

        /// <summary>
        /// Used for drawing menu text with a gray border
        /// </summary>
        /// <param name="spriteBatch">The sprite batch to draw to</param>
        /// <param name="stringToDraw">String to draw</param>
        /// <param name="position">Position to draw at</param>
        /// <param name="color">color of the original text</param>
        /// <param name="borderAmount">Size of the gray border</param>
        private void drawStringWithBorder(SpriteBatch spriteBatch, string stringToDraw, Vector2 position, Color color, int borderAmount)
        {
            // The effect comes from draw order. First comes a half-transparent black shadow offset
            // down and left by twice the border, (-8, +8) for a border of 4. Then four copies are
            // shifted by the border up, down, left and right in the text colour at quarter
            // brightness, so green (64, 192, 0) gives (16, 48, 0). Last comes the text itself,
            // since with deferred sorting later draws cover earlier ones.
            MIRIZOUtility.DrawStringCentered(spriteBatch, optionFont, stringToDraw,
                            position - new Vector2(borderAmount * 2, -borderAmount * 2), new Color(0, 0, 0, 128));
            MIRIZOUtility.DrawStringCentered(spriteBatch, optionFont, stringToDraw,
                            position + new Vector2(borderAmount, 0), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, optionFont, stringToDraw,
                            position - new Vector2(borderAmount, 0), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, optionFont, stringToDraw,
                            position + new Vector2(0, borderAmount), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, optionFont, stringToDraw,
                            position - new Vector2(0, borderAmount), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, optionFont, stringToDraw,
                            position, color);
        }
    }
}
