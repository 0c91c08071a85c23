/*
 * Runs the pause overlay over a running game: a two-item menu that moves with up/down input, eases
 * its look each Update, and on confirm either closes the overlay or saves and returns to the main
 * menu. GetInstance hands out one shared instance, so Reset must be called each time the overlay
 * is shown to clear the last selection and animation. Update and Draw share the per-item scale,
 * grey-level and rotation arrays.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    public class MiniGameState_Paused : MiniGameState
    {
        /// <summary>
        /// Screen position of the first menu strip's unscaled top-left corner; each later strip
        /// sits 58 pixels lower.
        /// </summary>
        Vector2 MENU_COORD_TOPLEFT = new Vector2(370, 426);
        const int MAX_MENU_ITEM = 2;
        /// <summary>
        /// Y offset in the sprite sheet of the first 58-pixel-tall strip; item i reads from 522 +
        /// 58 * i.
        /// </summary>
        int MENU_TEXTURE_COORD_TOP = 522;
        const float MENU_SCALE_MIN = 1.0f;
        const float MENU_SCALE_MAX = 1.5f;
        const int MENU_COLOR_MIN = 128;
        const int MENU_COLOR_MAX = 255;
        const int MENU_ROTATION_DEG_MIN = -10;
        const int MENU_ROTATION_DEG_MAX = 10;
        const float MENU_ROTATION_LERP = 0.01f;

        static MiniGameState_Paused instance;

        Texture2D pauseTexture;
        Texture2D menuSprites;
        int itemSelected;

        float[] menuScale = new float[MAX_MENU_ITEM];
        int[] menuColor = new int[MAX_MENU_ITEM];
        /// <summary>
        /// One sway direction serves both items, because only the selected item rotates.
        /// </summary>
        bool rotatePositive = true;
        float[] menuRotation = new float[MAX_MENU_ITEM];
        
        public static MiniGameState_Paused GetInstance()
        {
            if (instance == null)
            {
                instance = new MiniGameState_Paused();
            }

            return instance;
        }

        private MiniGameState_Paused()
        {}

        /// <summary>
        /// Puts the cursor back on item 0 and snaps every item to its resting look, so a reused
        /// instance does not keep the animation from its last use.
        /// </summary>
        public override void Reset(GameState parent)
        {
            itemSelected = 0;

            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                menuScale[i] = MENU_SCALE_MIN;
                menuColor[i] = MENU_COLOR_MIN;
                menuRotation[i] = 0.0f;
            }
            
            base.Reset(parent);
        }

        protected override void loadContent()
        {
            pauseTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/paused");
            menuSprites = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/pc_menuSprites");

            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                menuScale[i] = MENU_SCALE_MIN;
                menuColor[i] = MENU_COLOR_MIN;
                menuRotation[i] = 0.0f;
            }
        }

        public int ItemSelected
        {
            get { return itemSelected; }
            // A different, in-range index picks a new random sway direction. The value is then
            // clamped, and the move sound plays only if the clamped index changed. Example: on
            // item 0, moveUp passes -1, which clamps back to 0, so nothing changes and no sound
            // plays.
            set
            {
                if(itemSelected != value && value >= 0 && value < MAX_MENU_ITEM)
                {
                    rotatePositive = MIRIZOUtility.GetRandomBool();
                }

                int newValue = (int)MathHelper.Clamp(value, 0, MAX_MENU_ITEM - 1);
                if (itemSelected != newValue)
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound("menu_move");
                }
                itemSelected = newValue;
            }
        }

        protected override void Update(GameTime gameTime)
        {
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                // The selected item closes 10% of the remaining gap each update, easing toward
                // scale 1.5 and grey 255. The int cast truncates, so grey settles at 246 (246 +
                // 0.9 truncates back to 246).
                if (i == ItemSelected)
                {
                    menuScale[i] = MathHelper.Lerp(menuScale[i], MENU_SCALE_MAX, 0.1f);
                    menuColor[i] = (int)MathHelper.Lerp(menuColor[i], MENU_COLOR_MAX, 0.1f);

                    // Rotation closes only 1% of the gap toward ±10 degrees and reverses past
                    // ±7.5, so the item sways between about -7.5 and 7.5 degrees.
                    if (rotatePositive)
                    {
                        menuRotation[i] = MathHelper.Lerp(menuRotation[i], MENU_ROTATION_DEG_MAX, MENU_ROTATION_LERP);
                        if (menuRotation[i] > 7.5f)
                        {
                            rotatePositive = !rotatePositive;
                        }
                    }
                    else
                    {
                        menuRotation[i] = MathHelper.Lerp(menuRotation[i], MENU_ROTATION_DEG_MIN, MENU_ROTATION_LERP);
                        if (menuRotation[i] < -7.5f)
                        {
                            rotatePositive = !rotatePositive;
                        }
                    }
                }
                else
                {
                    // Unselected items ease back to scale 1 and grey 128. Their tilt decays by 4%
                    // per update and snaps to 0 below 0.25 degrees.
                    menuScale[i] = MathHelper.Lerp(menuScale[i], MENU_SCALE_MIN, 0.1f);
                    menuColor[i] = (int)MathHelper.Lerp(menuColor[i], MENU_COLOR_MIN, 0.1f);
                    menuRotation[i] = MathHelper.Lerp(menuRotation[i], 0, 0.04f);
                    if (Math.Abs(menuRotation[i]) < 0.25f)
                    {
                        menuRotation[i] = 0.0f;
                    }
                }
            }
        }

        protected override void moveUp()
        {
            ItemSelected--;
            base.moveUp();
        }

        protected override void moveDown()
        {
            ItemSelected++;
            base.moveDown();
        }

        protected override void pressedA()
        {
            pressedStart();
        }

        protected override void pressedStart()
        {
            // Item 0 goes through the back path, which plays its own sound and closes the overlay;
            // the other item saves before switching to the main menu.
            if(ItemSelected == 0)
            {
                pressedBorBack();
            }
            else
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_ok");
                MIRIZOSaveGameEngine.GetInstance().Save();
                Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
            }

            base.pressedStart();
        }

        protected override void pressedBorBack()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_no");
            close();
            base.pressedBorBack();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());

            // Half-transparent black over the whole 1280x720 virtual screen dims the game
            // underneath.
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 128));

            // Solid bars 144 pixels tall cover the top and the bottom, the lower one from y 576 to
            // 720.
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(0, 0, 1280, 24 * 6), Color.Black);
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle(0, 24 * 24, 1280, 24 * 6), Color.Black);

            spriteBatch.Draw(pauseTexture, Vector2.Zero, Color.White);


            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                // The origin (270, 29) is the strip's centre, so scale and rotation pivot there.
                // Adding that offset to the position keeps an unscaled strip's top-left at (370,
                // 426 + 58 * i).
                spriteBatch.Draw(menuSprites, MENU_COORD_TOPLEFT + new Vector2(270, 29 + 58 * i), new Rectangle(0, MENU_TEXTURE_COORD_TOP + 58 * i, 540, 58), new Color(menuColor[i], menuColor[i], menuColor[i]), MathHelper.ToRadians(menuRotation[i]), new Vector2(270, 29), menuScale[i], SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }
    }
}
