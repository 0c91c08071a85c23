/*
 * A one-tile, weightless block that, once activated, shakes in place for a fixed delay and then
 * removes itself with a burst of particles. Activate arms the countdown only from the unarmed
 * state set by Initialize. Update then jitters the drawn sprite and counts the timer down, and die
 * marks the block dead so the base Update stops processing it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    public class CrumblyBlock:Entity
    {
        public CrumblyBlock()
        {
            width = Game1.TILE_SIZE;
            height = Game1.TILE_SIZE;
            weight = 0;
        }
        public override void Initialize()
        {
            drawOffset = Vector2.Zero;
            offsetAmount = 0;
            // A negative timer means not yet activated, which is what Activate tests for. After
            // the block crumbles the timer rests at 0, so it cannot be armed again.
            crumbleDelayTimer = -9999;
            base.Initialize();
        }

        private const int CRUMBLE_DELAY = 530;
        private float offsetAmount = 0;
        private Vector2 drawOffset = Vector2.Zero;
        private int crumbleDelayTimer = -9999;
        public override void Update(int elapsedTimeMilliseconds)
        {
            if (crumbleDelayTimer>0)
            {
                // Each shaking frame ends with offsetAmount at -0.9375: any non-positive value is
                // reset to 0.75 and then multiplied by -1.25.
                if (offsetAmount <= 0){
                    offsetAmount = 0.75f;
                }
                offsetAmount *= -1.25f;
                drawOffset = MIRIZOUtility.GetRandomVector2()*offsetAmount;
                // Example: with 16 ms frames the 530 ms delay runs out on the 34th frame (530 - 33
                // × 16 = 2, then -14), where the timer is clamped to 0 and die runs.
                crumbleDelayTimer -= elapsedTimeMilliseconds;
                if (crumbleDelayTimer <= 0)
                {
                    crumbleDelayTimer = 0;
                    die();
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws the 64 by 64 source region at its own size from the top-left corner, shifted
            // by the shake offset; Width and Height are not used here.
            spriteBatch.Draw(Game1.TextureTileset, new Vector2(MinX, MinY) + drawOffset, new Rectangle(512, 0, 64, 64), Color.White);
        }
        public void Activate()
        {
            if (crumbleDelayTimer < 0)
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("rumble");
                crumbleDelayTimer = CRUMBLE_DELAY;

                //make particle salad
                Vector2 speed = Vector2.Zero;
                // Each pass spawns a darker and a lighter particle at the same point, 16 units
                // along a random direction from the centre, with the darker one 1.25 times larger.
                // Random.Next excludes its upper bound, so speeds scale by 4 to 6.
                for (int k = 0; k < 3; k++)
                {
                    speed = MIRIZOUtility.GetRandomVector2();
                    float particleScale = Game1.RandomNumber.Next(8, 20);
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + speed * 16f, speed * Game1.RandomNumber.Next(4, 7), 0, new Rectangle(94, 52, 2, 2), Vector2.One, new Color(106, 83, 41), 255, 16, 0, 0, particleScale * 1.25f, 0.95f, 0, 0, false);
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + speed * 16f, speed * Game1.RandomNumber.Next(4, 7), 0, new Rectangle(94, 52, 2, 2), Vector2.One, new Color(213, 166, 82), 255, 16, 0, 0, particleScale, 0.95f, 0, 0, false);
                }
            }
        }

        private void die()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound("crumble");
            //make particle salad
            Vector2 speed = Vector2.Zero;
            for (int k = 0; k < 5; k++)
            {
                speed = MIRIZOUtility.GetRandomVector2(-60,60);
                float particleScale = Game1.RandomNumber.Next(8, 20);
                // Same pairing as in Activate, run five times, with speed multipliers from 2 to 7.
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + speed * 16f, speed * Game1.RandomNumber.Next(2, 8), 1, new Rectangle(94, 52, 2, 2), Vector2.One, new Color(106, 83, 41), 255, 12, 0, 0, particleScale * 1.25f, 0.95f, 0, 0, false);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + speed * 16f, speed * Game1.RandomNumber.Next(2, 8), 1, new Rectangle(94, 52, 2, 2), Vector2.One, new Color(213, 166, 82), 255, 12, 0, 0, particleScale, 0.95f, 0, 0, false);
            }
            alive = false;
            return;
        }
    }
}
