/*
 * Tracks an on/off state for a world object and lets subclasses react audibly to changes through
 * two empty sound hooks. For the first 200 ms of accumulated Update time, changes are applied
 * silently. Each Update also tints the debug colour green when active and red when not.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DorroRix
{
    public class TriggerableObject : Entity
    {
        /// <summary>
        /// Counts down only inside Update, so before any update has run every state change is
        /// silent.
        /// </summary>
        int soundDelayTimer = 200;

        bool isActive;
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                // A sound plays only when the timer has run out and the value actually changes, so
                // setting the same value again stays quiet.
                if (soundDelayTimer <= 0 && isActive != value)
                {
                    if (!value)
                    {
                        playSoundOff();
                    }
                    else
                    {
                        playSoundOn();
                    }
                }
                isActive = value;
            }
        }

        protected virtual void playSoundOn()
        {

        }

        protected virtual void playSoundOff()
        {

        }

        public override void Update(int elapsedTimeMilliseconds)
        {
            // The timer stops decreasing once it reaches zero or below, and may end negative.
            if (soundDelayTimer > 0)
            {
                soundDelayTimer -= elapsedTimeMilliseconds;
            }

            if (IsActive)
            {
                debugColor = new Color(64, 255, 64);
            }
            else
            {
                debugColor = new Color(255, 64, 64);
            }

            base.Update(elapsedTimeMilliseconds);
        }
    }
}
