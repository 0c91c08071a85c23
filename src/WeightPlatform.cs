/*
 * A platform that moves while enough pushes arrive in one update and otherwise drifts back to a
 * rest height. Other code calls IsAffected once per push between updates. Update reads the net
 * count, picks a vertical velocity, clamps the center between two limits and clears the count
 * before base.Update. SetParameters supplies the size and the three heights and must run before
 * the first Update, because the limits otherwise stay 0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    public class WeightPlatform : Entity
    {
        private const int MOVE_SPEED = 2;
        /// <summary>
        /// Net pushes needed in one update before the platform reacts; the sign of the count picks
        /// the direction.
        /// </summary>
        private const int AFFECTED_RESPOND_COUNT = 3;

        private Texture2D dunce;

        //Platform movements
        private float minYPosition;
        private float maxYPosition;
        private float defaultYPosition;
        private int affectedCount;
        /// <summary>
        /// Milliseconds of hold after the last strong push, during which velocity is left
        /// unchanged.
        /// </summary>
        private int affectedTimer;

        public WeightPlatform()
        {
            collidesWithEntities = false;
            collidesWithTiles = false;
            weight = 0;
            dunce = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/deadDunce");
        }

        public void SetParameters(int width, int height, float defaultYPosition, float minYPosition, float maxYPosition)
        {
            this.width = width;
            this.height = height;
            this.defaultYPosition = defaultYPosition;
            this.minYPosition = minYPosition;
            this.maxYPosition = maxYPosition;
        }

        /// <summary>
        /// Adds +1 for a push down and -1 otherwise; the total lasts only until the end of the next
        /// Update.
        /// </summary>
        public void IsAffected(bool pushingDown)
        {
            if (pushingDown)
            {
                //Count as affected
                affectedCount++;
            }
            else
            {
                //Count as negatively affected
                affectedCount--;
            }
        }

        public override void Update(int elapsedTimeMilliseconds)
        {
            if (Math.Abs(affectedCount) >= AFFECTED_RESPOND_COUNT)
            {
                //Only, react when detecting
                if (affectedCount > 0)
                {
                    velocity.Y = MOVE_SPEED;
                }
                else
                {
                    velocity.Y = -MOVE_SPEED;
                }

                // While pushes keep coming the timer stays at 100. After they stop, the last
                // velocity is kept for about 100 ms before the return to rest starts.
                affectedTimer = 100;
            }
            else if (affectedTimer > 0)
            {
                //Never react because of having a grace period
                affectedTimer -= elapsedTimeMilliseconds;
            }
            else
            {
                // The return speeds up by 0.2 per update, capped at 4 either way. The snap to rest
                // is tested only in the else branch, so a platform coming back from a larger Y
                // snaps after crossing the rest height. For example, a center 3 below
                // defaultYPosition snaps and stops.
                if (center.Y > defaultYPosition)
                {
                    //Go up
                    velocity.Y -= 0.2f;

                    //Clamp
                    if (velocity.Y < -4.0f)
                    {
                        velocity.Y = -4.0f;
                    }
                }
                else
                {
                    if (center.Y < defaultYPosition)
                    {
                        velocity.Y += 0.2f;

                        //Clamp
                        if (velocity.Y > 4)
                        {
                            velocity.Y = 4;
                        }
                    }

                    //Round to the default position
                    if (Math.Abs(center.Y - defaultYPosition) < 5)
                    {
                        center.Y = defaultYPosition;
                        velocity = Vector2.Zero;
                    }
                }
            }

            //Clamp
            if (center.Y > maxYPosition)
            {
                center.Y = maxYPosition;
            }
            if (center.Y < minYPosition)
            {
                center.Y = minYPosition;
            }

            // Cleared every update, so pushes must be reported again each frame to keep the
            // platform moving.
            affectedCount = 0;
            

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX, (int)MinY, Width, Height), new Color(190, 187, 199));
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX + 4, (int)MinY + 4, Width-8, Height-8), new Color(124, 119, 142));

            // Three translucent sprites 70 pixels apart, centered on the platform with origin (45,
            // 45) and scaled to 0.64.
            spriteBatch.Draw(dunce, Center + new Vector2(-70, 0), null,
                new Color(255, 255, 255, 192), 0, new Vector2(45,45), 0.64f, SpriteEffects.None, 0);
            spriteBatch.Draw(dunce, Center + new Vector2(0, 0), null,
                new Color(255, 255, 255, 192), 0, new Vector2(45, 45), 0.64f, SpriteEffects.None, 0);
            spriteBatch.Draw(dunce, Center + new Vector2(70, 0), null,
                new Color(255, 255, 255, 192), 0, new Vector2(45, 45), 0.64f, SpriteEffects.None, 0);
        }
    }
}
