using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace DorroRix
{
    /// <summary>
    /// Base for screens that poll up to four gamepads and turn button or stick edges into virtual
    /// callbacks. An optional mini state can take over input and update while the parent keeps
    /// drawing beneath it.
    /// </summary>
    public abstract class GameState
    {
        /// <summary>
        /// Shared by the up, down, left and right checks in processInput.
        /// </summary>
        public const float THUMBSTICK_MENU_THRESHHOLD = 0.5f; //beyond using the thumbstick to move a cursor around, these should work about the same

        #region fields
        protected Texture2D menuBG;
        private List<GamePadState> gamePadStateList=new List<GamePadState>(4);
        private List<GamePadState> previousGamePadStateList=new List<GamePadState>(4);

        protected bool 		miniGameStatesAllowed;
        private MiniGameState 	currentMiniState;

        protected string menuMusic;
        #endregion
        #region constructor/destructor

        /// <summary>
        /// Constructor for GameState. Initializes the list of gamepad states.
        /// </summary>
        public GameState()
        {
            // Four default entries, one per PlayerIndex, so processInput can index 0 to 3 from the
            // first frame. A default state reads every button as released, so a button already
            // held on the first frame fires once.
            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());

            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());

            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());

            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());

            // This virtual call runs before any derived constructor body, so an override of
            // loadContent sees derived fields still at their defaults.
            loadContent();
        }

        /// <summary>
        /// Content loading. The load content functions all get overridden in children states.
        /// </summary>
        protected virtual void loadContent()
        {
            menuBG=Game1.Instance.Content.Load<Texture2D>("Sprites/Menus/treasureMap");
        }

        #endregion
        #region properties

        public MiniGameState CurrentMiniState
        {
            get { return currentMiniState; }
        }

        public void SetMiniState(MiniGameState newMiniState)
        {
            // With mini states disabled, any request, including a non-null one, just clears the
            // current mini state.
            if (!miniGameStatesAllowed)
            {
                currentMiniState = null;
                return;
            }

            // Re-setting the same state returns early so Reset is not run on it again.
            if (newMiniState == currentMiniState)
                return;

            // The new state is reset with this as its parent before it becomes current.
            if ( newMiniState != null)
                newMiniState.Reset(this);

            // When leaving or swapping a mini state, adopt its input lists so the next
            // processInput compares against those readings rather than the stale ones from before
            // the mini state.
            if (currentMiniState != null)
            {
                gamePadStateList = currentMiniState.GamePadStateList;
                previousGamePadStateList = currentMiniState.PreviousGamePadStateList;
            }

            currentMiniState = newMiniState;
        }

        #endregion
        #region updating

        /// <summary>
        /// Will update minimal aspects of the game - namely any music that's playing
        /// </summary>
        public virtual void MinimalUpdate(GameTime gameTime)
        {

        }

        /// <summary>
        /// Called as the root of the update. This will branch out for minigametates and background updates as needed.
        /// </summary>
        public void BeginUpdate(GameTime gameTime)
        {
            //we always update the background. It might be paused or might not.
            backgroundUpdate(gameTime);

            // While a mini state is active, this state's processInput and Update are skipped, so
            // its own input lists are not refreshed. Only backgroundUpdate keeps running.
            if (miniGameStatesAllowed && CurrentMiniState != null)
            {
                CurrentMiniState.BeginUpdate(gameTime);
            }
            else
            {
                processInput();
                Update(gameTime);
            }
        }

        /// <summary>
        /// Called as the root of the update. (Regardless of if we're in a mini state or not)
        /// </summary>
        protected virtual void backgroundUpdate(GameTime gameTime)
        {

        }

        /// <summary>
        /// The main update - assumes we're not in a minigamestate.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {

        }

        #endregion
        #region drawing

        /// <summary>
        /// Draws states and/or handles internal drawing of minigame states.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // The main screen is drawn first so an active mini state draws over it.
            mainDraw(spriteBatch);

            if (miniGameStatesAllowed && CurrentMiniState != null)
           		CurrentMiniState.Draw(spriteBatch);
        }

        protected virtual void mainDraw(SpriteBatch spriteBatch)
        {

        }

        #endregion
        #region input

        public virtual void Reset()
        {
            // SetMiniState(null) also clears the mini state when mini states are disallowed.
            SetMiniState(null);
            MIRIZOAudioEngine.GetInstance().PlayMusic(menuMusic);
            MIRIZORumbleEngine.GetInstance().StopAllRumbles();
        }

        /// <summary>
        /// A list of the gamepad states for each gamepad, including disconnected ones. The indices align to the order of the PlayerIndices,
        /// so 0 is P1, 1 is P2, 2 is P3, 3 is P4 and gamePadStateList[0-3] are the current states of the first thru fourth gamepads.
        /// </summary>
        public List<GamePadState> GamePadStateList
        {
            // Returns the live list, not a copy. Changing entries alters what the next edge check
            // compares against.
            get { return this.gamePadStateList; }
        }

        /// <summary>
        /// A list of the previous gamepad states for each gamepad, including disconnected ones. The indices align to the order of the PlayerIndices,
        /// so 0 is P1, 1 is P2, 2 is P3, 3 is P4 and previousGamePadStateList[0-3] are the previous states of the first thru fourth gamepads.
        /// </summary>
        public List<GamePadState> PreviousGamePadStateList
        {
            get { return this.previousGamePadStateList; }
        }

        /// <summary>
        /// Update and processing of the gamepads.
        /// </summary>
        private void processInput()
        {
            for (int counter = 0; counter <= 3; counter++)
            {
                // Current must move to previous before the new read, or every edge check would
                // compare a state with itself.
                this.previousGamePadStateList[counter] = this.gamePadStateList[counter];
                this.gamePadStateList[counter] = GamePad.GetState((PlayerIndex)counter);

                // Fires only on crossing the threshold. A stick held at 0.7 fires once and must
                // drop below 0.5 before it can fire again. A diagonal can fire two directions in
                // the same frame.
                if ( ( this.gamePadStateList[counter].ThumbSticks.Left.Y >= THUMBSTICK_MENU_THRESHHOLD && this.previousGamePadStateList[counter].ThumbSticks.Left.Y < THUMBSTICK_MENU_THRESHHOLD) ||
                     (this.gamePadStateList[counter].DPad.Up == ButtonState.Pressed && this.previousGamePadStateList[counter].DPad.Up == ButtonState.Released))
                    this.moveUp((PlayerIndex)counter);

                if ((this.gamePadStateList[counter].ThumbSticks.Left.Y <= -THUMBSTICK_MENU_THRESHHOLD && this.previousGamePadStateList[counter].ThumbSticks.Left.Y > -THUMBSTICK_MENU_THRESHHOLD) ||
                    (this.gamePadStateList[counter].DPad.Down == ButtonState.Pressed && this.previousGamePadStateList[counter].DPad.Down == ButtonState.Released))
                    this.moveDown((PlayerIndex)counter);

                if ((this.gamePadStateList[counter].ThumbSticks.Left.X <= -THUMBSTICK_MENU_THRESHHOLD && this.previousGamePadStateList[counter].ThumbSticks.Left.X > -THUMBSTICK_MENU_THRESHHOLD) ||
                    (this.gamePadStateList[counter].DPad.Left == ButtonState.Pressed && this.previousGamePadStateList[counter].DPad.Left == ButtonState.Released))
                    this.moveLeft((PlayerIndex)counter);

                if ((this.gamePadStateList[counter].ThumbSticks.Left.X >= THUMBSTICK_MENU_THRESHHOLD && this.previousGamePadStateList[counter].ThumbSticks.Left.X < THUMBSTICK_MENU_THRESHHOLD) ||
                    (this.gamePadStateList[counter].DPad.Right == ButtonState.Pressed && this.previousGamePadStateList[counter].DPad.Right == ButtonState.Released))
                    this.moveRight((PlayerIndex)counter);

                // Buttons use "not pressed" for the previous state, so each press fires once per
                // transition.
                if ((this.gamePadStateList[counter].Buttons.Start == ButtonState.Pressed && this.previousGamePadStateList[counter].Buttons.Start != ButtonState.Pressed))
                    this.pressedStart((PlayerIndex)counter);

                if ((this.gamePadStateList[counter].Buttons.A == ButtonState.Pressed && this.previousGamePadStateList[counter].Buttons.A != ButtonState.Pressed))
                    this.pressedA((PlayerIndex)counter);
                if ((this.gamePadStateList[counter].Buttons.Back == ButtonState.Pressed && this.previousGamePadStateList[counter].Buttons.Back != ButtonState.Pressed))
                    this.pressedBack((PlayerIndex)counter);
                if ((this.gamePadStateList[counter].Buttons.B == ButtonState.Pressed && this.previousGamePadStateList[counter].Buttons.B != ButtonState.Pressed))
                    this.pressedB((PlayerIndex)counter);

                if ((this.gamePadStateList[counter].Buttons.X == ButtonState.Pressed && this.previousGamePadStateList[counter].Buttons.X != ButtonState.Pressed))
                    this.pressedX((PlayerIndex)counter);
                if ((this.gamePadStateList[counter].Buttons.Y == ButtonState.Pressed && this.previousGamePadStateList[counter].Buttons.Y != ButtonState.Pressed))
                    this.pressedY((PlayerIndex)counter);

                // Shoulder callbacks also fire when the analog trigger crosses 0.5, so the bumper
                // or the trigger can produce the same action.
                if ((this.gamePadStateList[counter].Buttons.LeftShoulder == ButtonState.Pressed && this.previousGamePadStateList[counter].Buttons.LeftShoulder != ButtonState.Pressed) ||
                    (this.gamePadStateList[counter].Triggers.Left >= 0.5f && this.previousGamePadStateList[counter].Triggers.Left < 0.5f))
                    this.pressedLeftShoulder((PlayerIndex)counter);
                if ((this.gamePadStateList[counter].Buttons.RightShoulder == ButtonState.Pressed && this.previousGamePadStateList[counter].Buttons.RightShoulder != ButtonState.Pressed) ||
                    (this.gamePadStateList[counter].Triggers.Right >= 0.5f && this.previousGamePadStateList[counter].Triggers.Right < 0.5f))
                    this.pressedRightShoulder((PlayerIndex)counter);
            }
        }

        /// <summary>
        /// Input hooks are empty by default. Derived states override only the ones they use.
        /// </summary>
        protected virtual void moveUp(PlayerIndex playerIndex)
        {
        }
        protected virtual void moveDown(PlayerIndex playerIndex)
        {
        }
        protected virtual void moveLeft(PlayerIndex playerIndex)
        {
        }
        protected virtual void moveRight(PlayerIndex playerIndex)
        {
        }
        protected virtual void pressedStart(PlayerIndex playerIndex)
        {
        }
        protected virtual void pressedBack(PlayerIndex playerIndex)
        {
        }
        protected virtual void pressedA(PlayerIndex playerIndex)
        {
        }
        protected virtual void pressedB(PlayerIndex playerIndex)
        {
        }
        protected virtual void pressedX(PlayerIndex playerIndex)
        {
        }
        protected virtual void pressedY(PlayerIndex playerIndex)
        {
        }
        protected virtual void pressedLeftShoulder(PlayerIndex playerIndex)
        {
        }
        protected virtual void pressedRightShoulder(PlayerIndex playerIndex)
        {
        }

        #endregion
    }
}
