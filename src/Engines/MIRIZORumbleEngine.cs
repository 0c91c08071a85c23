/*
 * Fades and ends gamepad vibration, with one RumbleInfo slot for each of four pads. Update skips
 * idle slots and counts each running timer down by the frame's milliseconds. It lowers both motor
 * amounts by the degrade value without going below zero, resets the slot when its time runs out,
 * and sends the amounts to the pad. StopAllRumbles resets only running slots and silences those
 * pads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    public class MIRIZORumbleEngine
    {
        private static MIRIZORumbleEngine instance;

        /// <summary>
        /// Slot i drives PlayerIndex i; a timer at or below zero marks the slot as idle.
        /// </summary>
        private RumbleInfo[] rumbles = new RumbleInfo[4];

        public static MIRIZORumbleEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZORumbleEngine();
            }
            return instance;
        }

        private MIRIZORumbleEngine()
        {
        }

        /// <summary>
        /// Counts each pad's rumble down, fading its amount, and applies it as the pad's vibration.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < rumbles.Length; i++)
            {
                if (rumbles[i].RumbleTimer <= 0)
                {
                    continue;
                }

                rumbles[i].RumbleTimer -= gameTime.ElapsedGameTime.Milliseconds;
                // Example: amount (0.5, 0.2) with degrade 0.3 becomes (0.2, 0).
                rumbles[i].RumbleAmount = Vector2.Max(rumbles[i].RumbleAmount - new Vector2(rumbles[i].RumbleDegrade), Vector2.Zero);
                if (rumbles[i].RumbleTimer <= 0)
                {
                    // The slot is reset before the vibration call, so on expiry the pad receives
                    // the reset slot's amounts.
                    rumbles[i] = new RumbleInfo();
                }
                GamePad.SetVibration((PlayerIndex)i, rumbles[i].RumbleAmount.X, rumbles[i].RumbleAmount.Y);
            }
        }

        public void StopAllRumbles()
        {
            for (int i = 0; i < rumbles.Length; i++)
            {
                // Idle slots are left alone and their pads get no vibration call.
                if (rumbles[i].RumbleTimer > 0)
                {
                    rumbles[i] = new RumbleInfo();
                    GamePad.SetVibration((PlayerIndex)i, 0f, 0f);
                }
            }
        }
    }
}
