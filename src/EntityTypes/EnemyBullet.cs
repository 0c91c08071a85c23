/*
 * Implements a spinning fireball projectile that collides with tiles but not with other entities,
 * and has zero weight. Each Update turns it 2 degrees, emits fire particles about nine times a
 * second, then runs the base entity update. When it touches a tile on any side, it dies with a
 * "fire" sound and an explosion. Tile numbers 2 and 3 are the exception: for them the handler
 * returns early, so the bullet survives and the base collision response is skipped.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    public class EnemyBullet : Entity
    {
        private const int PARTICLES_PER_SEC = 9;

        private float drawRotation_Degrees;
        /// <summary>
        /// Starting far above the interval makes the first Update emit particles at once; after
        /// that, 1000 / 9 gives one emission about every 111 ms.
        /// </summary>
        private int particleTimer = 9999;

        public EnemyBullet()
            : base()
        {
            collidesWithEntities = false;
            collidesWithTiles = true;

            width = 40;
            height = 40;

            weight = 0;
        }

        /// <summary>
        /// A single correction of 360 keeps the +2 steps in range: 359 + 2 = 361 becomes 1.
        /// </summary>
        public float DrawRotation_Degrees { 
            get { return drawRotation_Degrees; }
            set
            {
                drawRotation_Degrees = value;
                if (drawRotation_Degrees < 0)
                {
                    drawRotation_Degrees += 360;
                }
                if (drawRotation_Degrees > 360)
                {
                    drawRotation_Degrees -= 360;
                }
            }
        }

        public override void Update(int elapsedTimeMilliseconds)
        {
            DrawRotation_Degrees += 2;
            particleTimer += elapsedTimeMilliseconds;
            if (particleTimer >= 1000 / PARTICLES_PER_SEC)
            {
                MIRIZOParticleEngine.GetInstance().MakeP_FireBits(center);
                particleTimer = 0;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws the 24x24 sprite rotated about its centre at scale 2.5, so it appears 60 px
            // across over the 40x40 hitbox.
            spriteBatch.Draw(
                MIRIZOParticleEngine.ParticleTexture,
                center,
                new Rectangle(86, 0, 24, 24),
                Color.White,
                MathHelper.ToRadians(DrawRotation_Degrees),
                new Vector2(12, 12),
                2.5f,
                SpriteEffects.None, 0);
        }

        /// <summary>
        /// Public, so other code can also destroy the bullet with the same sound and explosion.
        /// </summary>
        public void Die()
        {
            alive = false;
            MIRIZOAudioEngine.GetInstance().PlaySound("fire");
            MIRIZOParticleEngine.GetInstance().MakeP_Explosion(center);
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            // Returns before Die and the base handler, so tiles 2 and 3 neither stop nor destroy
            // the bullet.
            if (tileNumber == 2 || tileNumber == 3) { return; }
            Die();
            base.onTileCollision_Ceiling(adjVector, tileNumber, tileX, tileY);
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            if (tileNumber == 2 || tileNumber == 3) { return; }
            Die();
            base.onTileCollision_Floor(adjVector, tileNumber, tileX, tileY);
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            if (tileNumber == 2 || tileNumber == 3) { return; }
            Die();
            base.onTileCollision_LeftSide(adjVector, tileNumber, tileX, tileY);
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            if (tileNumber == 2 || tileNumber == 3) { return; }
            Die();
            base.onTileCollision_RightSide(adjVector, tileNumber, tileX, tileY);
        }
    }
}
