/*
 * A base for menus run on top of a GameState. Each frame, BeginUpdate reads the four gamepads and
 * the keyboard, turns fresh presses into calls to the empty virtual hooks, then runs the
 * subclass's Update. Reset points the menu at a parent and takes the gamepad lists that the
 * parent's properties return, so reading goes on from the parent's last states. close asks the
 * parent to set its mini state to null. The constructor fills both lists and calls loadContent, so
 * an override runs before the subclass's own constructor body.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace DorroRix
{
    /// <summary>
    /// A menu that runs over a GameState (the pause menu), taking the input until it closes.
    /// </summary>
    public abstract class MiniGameState
    {
        #region fields
        /// <summary>
        /// One slot per pad; processInput casts the list index 0 to 3 to PlayerIndex.
        /// </summary>
        private List<GamePadState> gamePadStateList = new List<GamePadState>(4);
        private List<GamePadState> previousGamePadStateList = new List<GamePadState>(4);

        protected GameState parent;
        #endregion
        #region constructor

        public MiniGameState()
        {
            // Fills both lists with default states so the indexed writes in processInput have
            // slots to overwrite; with empty lists those writes would throw.
            for (int counter = 0; counter <= 3; counter++)
            {
                gamePadStateList.Add(new GamePadState());
                previousGamePadStateList.Add(new GamePadState());
            }

            // A virtual call from the base constructor: an override sees fields set in the
            // subclass constructor body still at their defaults.
            loadContent();
        }

        protected virtual void loadContent()
        {
        }

        #endregion
        #region properties

        /// <summary>
        /// Starts the mini state over its parent, reading on from the parent's gamepad states.
        /// </summary>
        public virtual void Reset(GameState parent)
        {
            this.parent = parent;
            // After this line a button already down in the parent's current state, such as the
            // Start that opened the menu, becomes the previous state and does not fire again.
            gamePadStateList = parent.GamePadStateList;
            previousGamePadStateList = parent.PreviousGamePadStateList;
        }

        /// <summary>
        /// Hands control back to the parent.
        /// </summary>
        protected void close()
        {
            // The menu keeps its parent reference after closing; Reset must be called again before
            // reuse.
            parent.SetMiniState(null);
        }

        public List<GamePadState> GamePadStateList
        {
            get { return gamePadStateList; }
        }

        public List<GamePadState> PreviousGamePadStateList
        {
            get { return previousGamePadStateList; }
        }

        #endregion
        #region update and draw

        public void BeginUpdate(GameTime gameTime)
        {
            // Input hooks run before Update, so Update sees a frame's presses in that same frame.
            processInput();
            Update(gameTime);
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        #endregion
        #region input

        private bool keyPressed(Keys key)
        {
            // A press counts only on the frame the key goes down against Game1's previous keyboard
            // snapshot, so holding a key fires once.
            return Game1.Kbs.IsKeyDown(key) && Game1.Pkbs.IsKeyUp(key);
        }

        private void processInput()
        {
            for (int counter = 0; counter <= 3; counter++)
            {
                // The state read last time moves to previous before the new read, so every test
                // below compares two consecutive BeginUpdate calls.
                previousGamePadStateList[counter] = gamePadStateList[counter];
                gamePadStateList[counter] = GamePad.GetState((PlayerIndex)counter);
                GamePadState current = gamePadStateList[counter];
                GamePadState previous = previousGamePadStateList[counter];

                // Fires only on the frame the stick's Y crosses up to the threshold; holding the
                // stick past it does not repeat. Each pad is tested on its own, so two pads
                // pressing in the same frame give two calls.
                if ((current.ThumbSticks.Left.Y >= GameState.THUMBSTICK_MENU_THRESHHOLD && previous.ThumbSticks.Left.Y < GameState.THUMBSTICK_MENU_THRESHHOLD) ||
                    (current.DPad.Up == ButtonState.Pressed && previous.DPad.Up == ButtonState.Released))
                    moveUp();
                // The same crossing test, mirrored at the negative threshold.
                if ((current.ThumbSticks.Left.Y <= -GameState.THUMBSTICK_MENU_THRESHHOLD && previous.ThumbSticks.Left.Y > -GameState.THUMBSTICK_MENU_THRESHHOLD) ||
                    (current.DPad.Down == ButtonState.Pressed && previous.DPad.Down == ButtonState.Released))
                    moveDown();
                if (current.Buttons.Start == ButtonState.Pressed && previous.Buttons.Start != ButtonState.Pressed)
                    pressedStart();
                if (current.Buttons.A == ButtonState.Pressed && previous.Buttons.A != ButtonState.Pressed)
                    pressedA();
                // B and Back share one hook; both pressed on one pad in one frame give a single
                // call because of the ||.
                if ((current.Buttons.B == ButtonState.Pressed && previous.Buttons.B != ButtonState.Pressed) ||
                    (current.Buttons.Back == ButtonState.Pressed && previous.Buttons.Back != ButtonState.Pressed))
                    pressedBorBack();
            }

            // Keys are checked after all pads, so a key and a pad button pressed in the same frame
            // call the hook twice.
            if (keyPressed(Keys.Up) || keyPressed(Keys.W))
                moveUp();
            if (keyPressed(Keys.Down) || keyPressed(Keys.S))
                moveDown();
            // Any of the four keys confirms; a jump or kick key bound to Enter or Space still
            // gives one call.
            if (keyPressed(Keys.Enter) || keyPressed(Keys.Space) || keyPressed(Game1.CurrentData.WinKeys_Jump) || keyPressed(Game1.CurrentData.WinKeys_Kick))
                pressedA();
            if (keyPressed(Keys.Escape))
                pressedBorBack();
        }

        /// <summary>
        /// The base hooks do nothing; a menu overrides only the ones it reacts to.
        /// </summary>
        protected virtual void moveUp()
        {
        }
        protected virtual void moveDown()
        {
        }
        protected virtual void pressedA()
        {
        }
        protected virtual void pressedStart()
        {
        }
        protected virtual void pressedBorBack()
        {
        }

        #endregion
    }
}
