/*
 * Collision-free turret that, while active, plays a sound and fires an EnemyBullet along its
 * velocity whenever its millisecond countdown runs out; while it is inactive the countdown stays
 * full. Call SetParameters before Initialize, which loads the countdown from the interval.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
namespace DorroRix
{
    public class Turret : TriggerableObject
    {
        private int shotTimer = 0;

        private int TIME_BETWEEN_SHOTS = 1000;
        private int SHOT_SPEED = 8;

        public Turret()
        {
            collidesWithEntities = false;
            collidesWithTiles = false;
            
            ignoreAllCollisions = true;


            width = 64;
            height = 64;
            weight = 0;
        }
        public override void Initialize()
        {
            shotTimer = TIME_BETWEEN_SHOTS;

            alive = true;
        }
        public void SetParameters(int shotSpeed, int timeBetweenShots)
        {
            TIME_BETWEEN_SHOTS = timeBetweenShots;
            SHOT_SPEED = shotSpeed;
        }
        public override void Update(int elapsedTimeMilliseconds)
        {
            if (IsActive)
            {
                // The reset below sets the full interval rather than adding it, so overshoot is
                // dropped: with 1000 and 16 ms frames, 63 frames reach -8 and the next shot comes
                // another 1000 later.
                shotTimer -= elapsedTimeMilliseconds;
                if (shotTimer <= 0)
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound("explode");
                    // The bullet starts 32 units out from Center, along the velocity direction.
                    MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet>(Center + MIRIZOUtility.SafeNormalize(Velocity) * 32, MIRIZOUtility.SafeNormalize(Velocity) * SHOT_SPEED);
                    shotTimer = TIME_BETWEEN_SHOTS;
                }
            }
            else
            {
                shotTimer = TIME_BETWEEN_SHOTS;
            }
                
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(MIRIZOParticleEngine.ParticleTexture, Center + new Vector2(20, 0), new Rectangle(312, 0, 88, 88),
                                                Color.White, 0, new Vector2(44, 44), 1.25f,
                                                SpriteEffects.None, 0);
        } 
    }
}
