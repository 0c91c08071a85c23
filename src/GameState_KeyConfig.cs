/*
 * A singleton menu state for rebinding five keyboard actions stored in Game1.CurrentData, one per
 * row: Left, Right, Jump, Kick and Restart. Each Update first animates the rows, growing,
 * brightening and wobbling the selected one while easing the others back. It then does one of two
 * things: it moves through the menu, or, after a row is chosen, waits for a key. keyWasPressed
 * both detects a fresh key press and writes it into the selected row's binding. mainDraw draws the
 * rows from a sprite sheet with the current key names, or a prompt on the row being assigned.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace DorroRix
{
    public class GameState_KeyConfig : GameState
    {
        /// <summary>
        /// Initializes the singleton instance
        /// </summary>
        public static GameState_KeyConfig GetInstance()
        {
            // The instance is created lazily on the first call and shared from then on.
            if (instance == null)
            {
                instance = new GameState_KeyConfig();
            }
            return instance;
        }
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static GameState_KeyConfig instance;

        /// <summary>
        /// This is the number of rows; it sizes the animation arrays and bounds ItemSelected, whose
        /// range 0 to 4 matches the cases in keyWasPressed.
        /// </summary>
        private const int MAX_MENU_ITEM = 5;

        /// <summary>
        /// The selected row eases toward the maximum scale and the others toward the minimum.
        /// </summary>
        private const float MENU_SCALE_MIN = 0.9f;
        private const float MENU_SCALE_MAX = 1.4f;
        /// <summary>
        /// This grey level is used for all three colour channels of a row's tint.
        /// </summary>
        private const int MENU_COLOR_MIN = 128;
        private const int MENU_COLOR_MAX = 255;
        /// <summary>
        /// Rotation is kept in degrees and converted to radians only in mainDraw.
        /// </summary>
        private const int MENU_ROTATION_DEG_MIN = -10;
        private const int MENU_ROTATION_DEG_MAX = 10;
        /// <summary>
        /// This is the fraction of the remaining angle covered each frame by the selected row;
        /// unselected rows return to zero at four times this rate.
        /// </summary>
        private const float MENU_ROTATION_LERP = 0.01f;

        /// <summary>
        /// The menu's on-screen top-left corner; row i is centred at this point plus (270, 29 +
        /// 58i).
        /// </summary>
        private Vector2 MENU_COORD_TOPLEFT = new Vector2(198.0f, 358.0f);
        /// <summary>
        /// This is the y in the sprite sheet where the first row's 540x58 strip starts; each later
        /// row starts 58 pixels lower.
        /// </summary>
        private int MENU_TEXTURE_COORD_TOP = 928;

        private float[] menuScale = new float[MAX_MENU_ITEM];
        private int[] menuColor = new int[MAX_MENU_ITEM];
        /// <summary>
        /// The selected row's wobble direction, one flag for all rows; it is set at random when the
        /// selection moves to another valid row.
        /// </summary>
        private bool rotatePositive = true;
        private float[] menuRotation = new float[MAX_MENU_ITEM];

        private SpriteFont keyConfigFont;
        private Texture2D keyConfig;
        private Texture2D menuSprites;

        private int itemSelected = 0;
        /// <summary>
        /// While true, Update skips menu navigation and waits for a key to bind to the selected
        /// row.
        /// </summary>
        private bool assigningKey = false;

        /// <summary>
        /// Consturctor
        /// </summary>
        private GameState_KeyConfig()
            : base()
        {
            menuMusic = "m_theme";
        }

        /// <summary>
        /// Resets everything
        /// </summary>
        public override void Reset()
        {
            // Only the selection and the animation arrays are reset here; the key bindings
            // themselves are not touched.
            itemSelected = 0;
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                menuScale[i] = MENU_SCALE_MIN;
                menuColor[i] = MENU_COLOR_MIN;
                menuRotation[i] = 0;
            }
            base.Reset();
        }

        /// <summary>
        /// Load game context
        /// </summary>
        protected override void loadContent()
        {
            keyConfigFont = Game1.Instance.Content.Load<SpriteFont>(@"Fonts/gameFont_med");
            keyConfig = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Menus/keyConfig");
            menuSprites = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Menus/pc_menuSprites");
            // Loading content also puts every row back at rest and leaves assignment mode.
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                menuScale[i] = MENU_SCALE_MIN;
                menuColor[i] = MENU_COLOR_MIN;
                menuRotation[i] = 0.0f;
            }
            assigningKey = false;
            base.loadContent();
        }

        public int ItemSelected
        {
            get
            {
                return itemSelected;
            }
            set
            {
                // The wobble direction is changed only when the requested row differs from the
                // current one and lies in 0 to 4, so a request of -1 or 5 at either end keeps the
                // direction.
                if (itemSelected != value)
                {
                    if (value >= 0 && value < MAX_MENU_ITEM)
                    {
                        rotatePositive = MIRIZOUtility.GetRandomBool();
                    }
                }
                // Out-of-range requests are clamped. For example, pressing down on row 4 asks for
                // 5, gets 4 back, and plays no sound because the row did not change.
                int tempVal = (int)MathHelper.Clamp(value, 0.0f, MAX_MENU_ITEM - 1);
                if (itemSelected != tempVal)
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound(@"menu_move");
                }
                itemSelected = tempVal;
            }
        }

        /// <summary>
        /// Update function
        /// </summary>
        /// <param name="gameTime"></param>
        protected override void Update(GameTime gameTime)
        {
            // Menu animation:
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                if (i == ItemSelected)
                {
                    // Each frame covers 10% of the remaining distance. Scale goes 0.9 to 0.95 on
                    // the first frame; grey goes 128 to 140, since 128 + 12.7 is truncated to an
                    // int.
                    menuScale[i] = MathHelper.Lerp(menuScale[i], MENU_SCALE_MAX, 0.1f);
                    menuColor[i] = (int)MathHelper.Lerp(menuColor[i], MENU_COLOR_MAX, 0.1f);
                    if (rotatePositive)
                    {
                        menuRotation[i] = MathHelper.Lerp(menuRotation[i], MENU_ROTATION_DEG_MAX, MENU_ROTATION_LERP);
                        // The direction flips once the angle passes 7.5 degrees, or later -7.5
                        // degrees, so the row swings back and forth between about -7.5 and 7.5
                        // degrees.
                        if (menuRotation[i] > MENU_ROTATION_DEG_MAX - 2.5f)
                        {
                            rotatePositive = !rotatePositive;
                        }
                    }
                    else
                    {
                        menuRotation[i] = MathHelper.Lerp(menuRotation[i], MENU_ROTATION_DEG_MIN, MENU_ROTATION_LERP);
                        if (menuRotation[i] < MENU_ROTATION_DEG_MIN + 2.5f)
                        {
                            rotatePositive = !rotatePositive;
                        }
                    }
                }
                else
                {
                    menuScale[i] = MathHelper.Lerp(menuScale[i], MENU_SCALE_MIN, 0.1f);
                    menuColor[i] = (int)MathHelper.Lerp(menuColor[i], MENU_COLOR_MIN, 0.1f);
                    menuRotation[i] = MathHelper.Lerp(menuRotation[i], 0.0f, MENU_ROTATION_LERP * 4.0f);
                    // Small leftover angles below 0.25 degrees are snapped to zero so the row
                    // comes fully to rest.
                    if (Math.Abs(menuRotation[i]) < 0.25f)
                    {
                        menuRotation[i] = 0.0f;
                    }
                }
            }

            if (assigningKey)
            {
                // Each keyWasPressed call writes the binding if its key was freshly pressed.
                // Because || short-circuits, the first pressed key in this list is the one stored.
                // Escape and Enter are not in the list, so Escape stays free to cancel.
                if (keyWasPressed(Keys.A) ||
                    keyWasPressed(Keys.B) ||
                    keyWasPressed(Keys.C) ||
                    keyWasPressed(Keys.D) ||
                    keyWasPressed(Keys.E) ||
                    keyWasPressed(Keys.F) ||
                    keyWasPressed(Keys.G) ||
                    keyWasPressed(Keys.H) ||
                    keyWasPressed(Keys.I) ||
                    keyWasPressed(Keys.J) ||
                    keyWasPressed(Keys.K) ||
                    keyWasPressed(Keys.L) ||
                    keyWasPressed(Keys.M) ||
                    keyWasPressed(Keys.N) ||
                    keyWasPressed(Keys.O) ||
                    keyWasPressed(Keys.P) ||
                    keyWasPressed(Keys.Q) ||
                    keyWasPressed(Keys.R) ||
                    keyWasPressed(Keys.S) ||
                    keyWasPressed(Keys.T) ||
                    keyWasPressed(Keys.U) ||
                    keyWasPressed(Keys.V) ||
                    keyWasPressed(Keys.W) ||
                    keyWasPressed(Keys.X) ||
                    keyWasPressed(Keys.Y) ||
                    keyWasPressed(Keys.Z) ||
                    keyWasPressed(Keys.NumPad0) ||
                    keyWasPressed(Keys.NumPad1) ||
                    keyWasPressed(Keys.NumPad2) ||
                    keyWasPressed(Keys.NumPad3) ||
                    keyWasPressed(Keys.NumPad4) ||
                    keyWasPressed(Keys.NumPad5) ||
                    keyWasPressed(Keys.NumPad6) ||
                    keyWasPressed(Keys.NumPad7) ||
                    keyWasPressed(Keys.NumPad8) ||
                    keyWasPressed(Keys.NumPad9) ||
                    keyWasPressed(Keys.Delete) ||
                    keyWasPressed(Keys.LeftShift) ||
                    keyWasPressed(Keys.RightShift) ||
                    keyWasPressed(Keys.LeftAlt) ||
                    keyWasPressed(Keys.RightAlt) ||
                    keyWasPressed(Keys.LeftControl) ||
                    keyWasPressed(Keys.RightControl) ||
                    keyWasPressed(Keys.Space) ||
                    keyWasPressed(Keys.Back) ||
                    keyWasPressed(Keys.OemComma) ||
                    keyWasPressed(Keys.OemPeriod) ||
                    keyWasPressed(Keys.OemBackslash) ||
                    keyWasPressed(Keys.OemSemicolon) ||
                    keyWasPressed(Keys.OemQuotes) ||
                    keyWasPressed(Keys.Up) ||
                    keyWasPressed(Keys.Down) ||
                    keyWasPressed(Keys.Left) ||
                    keyWasPressed(Keys.Right))
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound(@"menu_ok");
                    assigningKey = false;
                    // Returning here also skips base.Update for this frame.
                    return;
                }
                else if ((Game1.Gps.Buttons.Back == ButtonState.Pressed && Game1.Pgps.Buttons.Back == ButtonState.Released) || (Game1.Gps.Buttons.B == ButtonState.Pressed && Game1.Pgps.Buttons.B == ButtonState.Released) || (Game1.Kbs.IsKeyDown(Keys.Escape) && Game1.Pkbs.IsKeyUp(Keys.Escape)))
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound(@"menu_no");
                    assigningKey = false;
                }
            }
            else
            {
                //User moves UP the menu to the previous list item
                if ((Game1.Gps.DPad.Up == ButtonState.Pressed && Game1.Pgps.DPad.Up == ButtonState.Released) ||
                    (Game1.Gps.ThumbSticks.Left.Y >= 0.5f && Game1.Pgps.ThumbSticks.Left.Y < 0.5f) ||
                    (Game1.Kbs.IsKeyDown(Keys.W) && Game1.Pkbs.IsKeyUp(Keys.W)) || 
                    (Game1.Kbs.IsKeyDown(Keys.Up) && Game1.Pkbs.IsKeyUp(Keys.Up)))
                {
                    ItemSelected -= 1;
                }
                //User moves DOWN the menu to the next list item
                if ((Game1.Gps.DPad.Down == ButtonState.Pressed && Game1.Pgps.DPad.Down == ButtonState.Released) ||
                    (Game1.Gps.ThumbSticks.Left.Y <= -0.5f && Game1.Pgps.ThumbSticks.Left.Y > -0.5f) ||
                    (Game1.Kbs.IsKeyDown(Keys.S) && Game1.Pkbs.IsKeyUp(Keys.S)) ||
                    (Game1.Kbs.IsKeyDown(Keys.Down) && Game1.Pkbs.IsKeyUp(Keys.Down)))
                {
                    ItemSelected += 1;
                }
                
                if ((Game1.Gps.Buttons.Back == ButtonState.Pressed && Game1.Pgps.Buttons.Back == ButtonState.Released) || (Game1.Gps.Buttons.B == ButtonState.Pressed && Game1.Pgps.Buttons.B == ButtonState.Released) || (Game1.Kbs.IsKeyDown(Keys.Escape) && Game1.Pkbs.IsKeyUp(Keys.Escape)))
                {
                    goBack();
                }
                // Besides A, Start, Space and Enter, the keys currently bound to Kick and Jump
                // also confirm. The confirming key is already down in the previous state on the
                // next frame, so it is not at once taken as the new binding.
                if ((Game1.Gps.Buttons.A == ButtonState.Pressed && Game1.Pgps.Buttons.A == ButtonState.Released) || (Game1.Gps.Buttons.Start == ButtonState.Pressed && Game1.Pgps.Buttons.Start == ButtonState.Released) || 
                    (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Kick) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Kick)) || 
                        (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Jump) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Jump)) || (Game1.Kbs.IsKeyDown(Keys.Space) && Game1.Pkbs.IsKeyUp(Keys.Space)) || 
                        (Game1.Kbs.IsKeyDown(Keys.Enter) && Game1.Pkbs.IsKeyUp(Keys.Enter)))
                {
                    chooseItem();
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// The user has chosen an item in the menu
        /// </summary>
        private void chooseItem()
        {
            // This only enters assignment mode; the binding is written later by keyWasPressed in
            // Update.
            MIRIZOAudioEngine.GetInstance().PlaySound(@"menu_ok");
            assigningKey = true;
        }

        /// <summary>
        /// The user wants to go back to the main menu
        /// </summary>
        private void goBack()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound(@"menu_no");
            // Going back hands control to the options state.
            Game1.Instance.ChangeGameState(GameState_Options.GetInstance());
        }

        /// <summary>
        /// Apart from answering, a fresh press of the key also overwrites the binding of the
        /// selected row. Rows 0 to 4 map to Left, Right, Jump, Kick and Restart; any other value
        /// stores nothing but still returns true.
        /// </summary>
        private bool keyWasPressed(Keys key)
        {
            if (Game1.Kbs.IsKeyDown(key) && Game1.Pkbs.IsKeyUp(key))
            {
                switch (ItemSelected)
                {
                    case 0:
                        Game1.CurrentData.WinKeys_Left = key;
                        break;
                    case 1:
                        Game1.CurrentData.WinKeys_Right = key;
                        break;
                    case 2:
                        Game1.CurrentData.WinKeys_Jump = key;
                        break;
                    case 3:
                        Game1.CurrentData.WinKeys_Kick = key;
                        break;
                    case 4:
                        Game1.CurrentData.WinKeys_Restart = key;
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws the main menu items
        /// </summary>
        /// <param name="spriteBatch"></param>
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            // The inherited menuBG is drawn first, with the keyConfig overlay on top of it.
            spriteBatch.Draw(menuBG, Vector2.Zero, Color.White);
            spriteBatch.Draw(keyConfig, Vector2.Zero, Color.White);
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                // For row 2, the source strip starts at y 928 + 116 = 1044 and is drawn centred at
                // (468, 503). The origin is the strip's centre, so scaling and rotation pivot
                // around the middle of the row.
                spriteBatch.Draw(menuSprites, MENU_COORD_TOPLEFT + new Vector2(270.0f, 29.0f + (58.0f * i)), new Rectangle(0, MENU_TEXTURE_COORD_TOP + (58 * i), 540, 58),
                    new Color(menuColor[i], menuColor[i], menuColor[i]), MathHelper.ToRadians(menuRotation[i]), new Vector2(270.0f, 29.0f), menuScale[i], SpriteEffects.None, 0.0f);
            }

            // Each value sits at x 920, with y from 385 to 625 in steps of 60. While a key is
            // being assigned, only the selected row shows the prompt and the other rows show
            // nothing.
            if (!assigningKey)
            {
                drawStringWithBorder(spriteBatch, Game1.CurrentData.WinKeys_Left.ToString(), new Vector2(920.0f, 385.0f), new Color(91, 202, 254), 4);
            }
            else if (ItemSelected == 0)
            {
                drawStringWithBorder(spriteBatch, @"PRESS A KEY...", new Vector2(920.0f, 385.0f), new Color(91, 202, 254), 4);
            }

            if (!assigningKey)
            {
                drawStringWithBorder(spriteBatch, Game1.CurrentData.WinKeys_Right.ToString(), new Vector2(920.0f, 445.0f), new Color(91, 202, 254), 4);
            }
            else if (ItemSelected == 1)
            {
                drawStringWithBorder(spriteBatch, @"PRESS A KEY...", new Vector2(920.0f, 445.0f), new Color(91, 202, 254), 4);
            }

            if (!assigningKey)
            {
                drawStringWithBorder(spriteBatch, Game1.CurrentData.WinKeys_Jump.ToString(), new Vector2(920.0f, 505.0f), new Color(91, 202, 254), 4);
            }
            else if (ItemSelected == 2)
            {
                drawStringWithBorder(spriteBatch, @"PRESS A KEY...", new Vector2(920.0f, 505.0f), new Color(91, 202, 254), 4);
            }

            if (!assigningKey)
            {
                drawStringWithBorder(spriteBatch, Game1.CurrentData.WinKeys_Kick.ToString(), new Vector2(920.0f, 565.0f), new Color(91, 202, 254), 4);
            }
            else if (ItemSelected == 3)
            {
                drawStringWithBorder(spriteBatch, @"PRESS A KEY...", new Vector2(920.0f, 565.0f), new Color(91, 202, 254), 4);
            }

            if (!assigningKey)
            {
                drawStringWithBorder(spriteBatch, Game1.CurrentData.WinKeys_Restart.ToString(), new Vector2(920.0f, 625.0f), new Color(91, 202, 254), 4);
            }
            else if (ItemSelected == 4)
            {
                drawStringWithBorder(spriteBatch, @"PRESS A KEY...", new Vector2(920.0f, 625.0f), new Color(91, 202, 254), 4);
            }
            spriteBatch.End();
            base.mainDraw(spriteBatch);
        }

        /// <summary>
        /// A drop shadow is drawn at offset (-2b, +2b) in half-transparent black. Four copies
        /// follow, shifted by b left, right, up and down at a quarter of the colour's brightness,
        /// then the text itself on top. With b = 4 and colour (91, 202, 254), the outline is (22,
        /// 50, 63) and the shadow sits at (-8, +8).
        /// </summary>
        private void drawStringWithBorder(SpriteBatch spriteBatch, string stringToDraw, Vector2 position, Color color, int borderAmount)
        {
            MIRIZOUtility.DrawStringCentered(spriteBatch, keyConfigFont, stringToDraw, position - new Vector2(borderAmount * 2, -borderAmount * 2), new Color(0, 0, 0, 128));
            MIRIZOUtility.DrawStringCentered(spriteBatch, keyConfigFont, stringToDraw, position + new Vector2(borderAmount, 0), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, keyConfigFont, stringToDraw, position - new Vector2(borderAmount, 0), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, keyConfigFont, stringToDraw, position + new Vector2(0, borderAmount), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, keyConfigFont, stringToDraw, position - new Vector2(0, borderAmount), new Color((byte)(color.R * 0.25f), (byte)(color.G * 0.25f), (byte)(color.B * 0.25f)));
            MIRIZOUtility.DrawStringCentered(spriteBatch, keyConfigFont, stringToDraw, position, color);
        }
    }
}
