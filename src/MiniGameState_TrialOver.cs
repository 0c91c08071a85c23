/*
 * Trial-over popup: a singleton mini-state that shows a background, a trial-over banner and a
 * two-entry menu whose selected entry grows, brightens and rocks. Up and down go through the
 * ItemSelected property, which clamps the choice and plays the move sound. A is handled like
 * Start: entry 0 calls close() and entry 1 switches to the main menu. Reset and loadContent put
 * the animation arrays at rest, and Update eases them each frame for Draw to read.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    public class MiniGameState_TrialOver : MiniGameState
    {
        #region Constants
        private const int PURCHASE_ERROR_ALPHA_FADE = 4;
        private const int PURCHASE_ERROR_ALPHA = 500;

        //Menu
        private const int MAX_MENU_ITEM = 2;
        /// <summary>
        /// The selected entry eases toward the MAX values and the others toward the MIN values.
        /// Rotation limits are in degrees and become radians only in Draw.
        /// </summary>
        private const float MENU_SCALE_MIN = 1f;
        private const float MENU_SCALE_MAX = 1.5f;
        private const int MENU_COLOR_MIN = 128;
        private const int MENU_COLOR_MAX = 255;
        private const int MENU_ROTATION_DEG_MIN = -10;
        private const int MENU_ROTATION_DEG_MAX = 10;
        private const float MENU_ROTATION_LERP = 0.01f;

        /// <summary>
        /// Screen position of the menu's top-left corner and the texture row where the first
        /// entry's strip starts; each later entry sits 58 pixels lower in both.
        /// </summary>
        private Vector2 MENU_COORD_TOPLEFT = new Vector2(370, 426);
        private int MENU_TEXTURE_COORD_TOP = 406;
        #endregion

        #region Variables
        //Singleton
        private static MiniGameState_TrialOver instance;
        //Variables
        protected Texture2D menuBG;
        private Texture2D trialOverTexture;

        //Menu options
        private Texture2D menuSprites;

        //Purchase error
        private Texture2D purchaseError;
        private int purchaseErrorAlpha;

        //Selected options
        private int itemSelected;

        //Other Menu Variables
        private float[] menuScale = new float[MAX_MENU_ITEM]; //how big the font is blown up
        private int[] menuColor = new int[MAX_MENU_ITEM]; //determines the font color
        /// <summary>
        /// Shared by all entries but used only for the selected one. It flips at 75% of a limit and
        /// is re-rolled when the selection changes.
        /// </summary>
        private bool rotatePositive = true;     //Flag for rotating the menus
        private float[] menuRotation = new float[MAX_MENU_ITEM]; //the current rotations
        #endregion

        public static MiniGameState_TrialOver GetInstance()
        {
            if (instance == null)
            {
                instance = new MiniGameState_TrialOver();
            }
            return instance;
        }

        private MiniGameState_TrialOver()
        {

        }
        /// <summary>
        /// Puts the menu back on entry 0 with every entry at rest, so it opens unanimated however
        /// it was left.
        /// </summary>
        public override void Reset(GameState parent)
        {
            itemSelected = 0;
            purchaseErrorAlpha = 0;

            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                menuScale[i] = MENU_SCALE_MIN;
                menuColor[i] = MENU_COLOR_MIN;
                menuRotation[i] = 0;
            }

            base.Reset(parent);
        }

        protected override void loadContent()
        {
            // Load textures
            menuBG = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/treasureMap");
            purchaseError = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/purchaseError");
            trialOverTexture = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/trialOver");
            menuSprites = Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/pc_menuSprites");

            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                menuScale[i] = MENU_SCALE_MIN;
                menuColor[i] = MENU_COLOR_MIN;
                menuRotation[i] = 0;
            }
        }

		#region Properties
		public int ItemSelected
        {
            get
            {
                return itemSelected;
            }
            set
            {
                // Only a new value inside 0 to MAX_MENU_ITEM - 1 re-rolls the rocking direction;
                // out-of-range requests skip this and are clamped below.
                if (itemSelected != value)
                {
					if (value >= 0 && value < MAX_MENU_ITEM)
					{
						rotatePositive = MIRIZOUtility.GetRandomBool();
					}
                }
				
				// Clamped to 0..1, the index range for two entries. Pressing up on entry 0 asks
				// for -1, which clamps back to 0, so neither the direction nor the sound changes.
				int newValue = (int)MathHelper.Clamp(value, 0.0f, 1.0f);

				if (itemSelected != newValue)
				{
					MIRIZOAudioEngine.GetInstance().PlaySound("menu_move");
				}

				itemSelected = newValue;
			}
        }
		#endregion

        protected override void Update(GameTime gameTime)
        {

            purchaseErrorAlpha = 0;
            close();

            //Menu animation
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                if (i == ItemSelected)
                {
                    // Each update closes 10% of the remaining gap, and the color is truncated to
                    // int. From 128 the first step is 128 + 0.1 * 127 = 140.7, stored as 140.
                    menuScale[i] = MathHelper.Lerp(menuScale[i], MENU_SCALE_MAX, 0.1f);
                    menuColor[i] = (int)MathHelper.Lerp(menuColor[i], MENU_COLOR_MAX, 0.1f);

                    if (rotatePositive)
                    {
                        // Only 1% of the gap per update, so from 0 the first step is 0.1 degrees.
                        // The direction flips once the angle passes 7.5, or -7.5 on the other
                        // side.
                        menuRotation[i] = MathHelper.Lerp(menuRotation[i], MENU_ROTATION_DEG_MAX, MENU_ROTATION_LERP);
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
                    // Unselected entries swing back to upright at 4% per update. They snap to
                    // exactly 0 under a quarter degree, because the lerp only approaches 0.
                    menuRotation[i] = MathHelper.Lerp(menuRotation[i], 0, 0.04f);

                    if (Math.Abs(menuRotation[i]) < 0.25f)
                    {
                        menuRotation[i] = 0;
                    }
                }
            }
        }

        protected override void moveUp()
        {
            // Goes through the setter so clamping, the move sound and the rocking re-roll all
            // apply.
            ItemSelected = ItemSelected - 1;

            base.moveUp();

        }

        protected override void moveDown()
        {
            ItemSelected = ItemSelected + 1;

            base.moveDown();

        }

        protected override void pressedA()
        {
            pressedStart();
        }


        protected override void pressedStart()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_ok");
            if (ItemSelected == 0)
            {
                close();
            }
            else
            {
                Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
            }

            base.pressedStart();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
            spriteBatch.Draw(menuBG, Vector2.Zero, Color.White);
            spriteBatch.Draw(trialOverTexture, Vector2.Zero, Color.White);

            // Menu options
            for (int i = 0; i < MAX_MENU_ITEM; i++)
            {
                // The source strip is 540 x 58 at row 406 + i * 58. Origin (270, 29) is the
                // strip's center, so rotation and scale pivot there, and the position adds the
                // same offset to the top-left. Entry 0 is centered at (640, 455) and entry 1 at
                // (640, 513).
                spriteBatch.Draw(menuSprites,
                    MENU_COORD_TOPLEFT + new Vector2(270, 29 + (i * 58)),
                    new Rectangle?(new Rectangle(0, MENU_TEXTURE_COORD_TOP + (i * 58), 540, 58)),
                    new Color(menuColor[i], menuColor[i], menuColor[i]),
                    MathHelper.ToRadians(menuRotation[i]),
                    new Vector2(270, 29), menuScale[i], SpriteEffects.None, 0.0F);
            }

            //Error
            spriteBatch.Draw(purchaseError, Vector2.Zero, new Color(MENU_COLOR_MAX, MENU_COLOR_MAX, MENU_COLOR_MAX, (int)MathHelper.Clamp(purchaseErrorAlpha, 0, 255)));
            
            spriteBatch.End();
        }

    }
} 
