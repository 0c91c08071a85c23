/*
 * A kick's hit box. It lives LIFE_TIME milliseconds, ignores tiles and collides with entities.
 * When it touches a PushableEntity that has not yet been kicked, it kicks it and dies, so one kick
 * moves at most one entity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    /// <summary>
    /// The short-lived hit box of a kick: the first pushable entity it touches is kicked its way.
    /// </summary>
    public class Player_Kicker : Entity
    {
        /// <summary>
        /// Milliseconds; with 16 ms frames it dies on the tenth update (150 − 160 = −10).
        /// </summary>
        private const int LIFE_TIME = 150;

        private int lifeTimer;

        public Player_Kicker()
            : base()
        {
            collidesWithTiles = false;
            collidesWithEntities = true;

            width = 64;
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

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (!alive)
            {
                return;
            }

            // Kick gets true only for a positive X velocity, so a box at rest kicks as if facing
            // left.
            if (other is PushableEntity)
            {
                // An entity already kicked is skipped and the box stays alive for another target.
                if (((PushableEntity)other).HasBeenKicked)
                {
                    return;
                }

                ((PushableEntity)other).Kick(velocity.X > 0);
                alive = false;
            }
        }
    }
}
