/*
 * A short-lived pull box: Initialize starts a 150 ms life, it ignores tiles and has no weight, and
 * on its first contact with an unkicked PushableEntity it sets that object's horizontal speed to 3
 * toward Game1.Player and then ends itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    public class Player_Puller : Entity
    {
        private const int LIFE_TIME = 150;

        private int lifeTimer;

        public Player_Puller()
            : base()
        {
            collidesWithTiles = false;
            collidesWithEntities = true;

            width = 125;
            height = 32;

            weight = 0.0f;
        }

        public override void Initialize()
        {
            lifeTimer = LIFE_TIME;
            base.Initialize();
        }

        public override void Update(int elapsedTimeMilliseconds)
        {
            if (lifeTimer > 0)
            {
                lifeTimer -= elapsedTimeMilliseconds;
                if (lifeTimer <= 0)
                {
                    alive = false;
                }
            }
            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (!alive)
            {
                return;
            }

            if (other is PushableEntity)
            {
                if (((PushableEntity)other).HasBeenKicked)
                {
                    return;
                }

                // Direction follows the player's side, not the puller's, and the object's vertical
                // speed is kept.
                if ((Game1.Player.Center.X) < (other.Center.X))
                {
                    other.Velocity = new Vector2(-3, other.Velocity.Y);
                }
                else 
                {
                    other.Velocity = new Vector2(3, other.Velocity.Y);
                }
                // After one pull the !alive check above ignores every further contact, so only one
                // object moves.
                alive = false;
            }
        }
    }
}
