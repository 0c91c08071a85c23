/*
 * A rectangular zone that shows a fan blowing along fanDirection. Update adds scaled time to
 * particleTimer and, about six times a second when inactive, spawns one particle at the edge
 * facing the blow direction, moving away from it. Draw paints a two-tone bar on that same edge.
 * Both methods test the Y sign before the X sign, so a diagonal direction is treated as vertical.
 * IsActive, inherited from TriggerableObject, switches particle speed, spawn rate and opacity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace DorroRix
{
    /// <summary>
    /// Acts as a fan that blows the players.
    /// </summary>
    public class FanZone : TriggerableObject
    {
        #region Private Members

        /// <summary>
        /// Milliseconds of scaled time since the last particle; it is reset to zero on each spawn,
        /// so any overshoot past the threshold is dropped.
        /// </summary>
        private int particleTimer;
        private const int PARTICLES_PER_SEC = 6;
        private const int PARTICLE_SPEED_INACTIVE = 4;
        private const int PARTICLE_SPEED_ACTIVE = 16;


        private Vector2 fanDirection = new Vector2(1, 0);

        #endregion

        #region Public Members

        /// <summary>
        /// Disables tile and entity collision and gives zero weight; size defaults to 8 by 8 tiles
        /// and direction to +X until SetParameters is called.
        /// </summary>
        public FanZone()
        {
            collidesWithTiles = false;
            collidesWithEntities = false;

            width = Game1.TILE_SIZE * 8;
            height = Game1.TILE_SIZE * 8;

            weight = 0;
        }

        /// <summary>
        /// Each sound override plays its fan sound first and then hands on to the base
        /// implementation.
        /// </summary>
        protected override void playSoundOff()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound("fan_off");
            base.playSoundOff();
        }
        protected override void playSoundOn()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound("fan_on");
            base.playSoundOn();
        }

        /// <summary>
        /// Returns a normalized copy via MIRIZOUtility.SafeNormalize; the stored vector keeps
        /// whatever length SetParameters gave it.
        /// </summary>
        public Vector2 FanDirection
        {
            get
            {
                return MIRIZOUtility.SafeNormalize(fanDirection);
            }
        }

        /// <summary>
        /// Stores the direction unnormalized; only the signs of its components steer Update and
        /// Draw.
        /// </summary>
        public void SetParameters(int width, int height, Vector2 fanDirection)
        {
            this.width = width;
            this.height = height;
            this.fanDirection = fanDirection;

        }

        #endregion

        #region Update and Draw

        int PARTICLE_SPEED
        {
            get
            {
                if(IsActive)
                    return PARTICLE_SPEED_ACTIVE;
                return PARTICLE_SPEED_INACTIVE;
            }
        }
        float PARTICLE_SCALE
        {
            get
            {
                if (IsActive)
                    return 1.75f;
                return 1.0f;
            }
        }

        public override void Update(int elapsedTimeMilliseconds)
        {
            // Time is scaled by PARTICLE_SCALE squared: active gives 1.75 * 1.75 = 3.0625, so a 16
            // ms frame adds (int)49. Against the 1000 / 6 ≈ 166.7 ms threshold that spawns on
            // every 4th such frame (196), versus every 11th (176) when inactive.
            particleTimer += (int)(elapsedTimeMilliseconds * PARTICLE_SCALE * PARTICLE_SCALE);

            if (particleTimer > 1000.0f / PARTICLES_PER_SEC)
            {
                particleTimer = 0;

                Vector2 origin = Vector2.Zero;
                Vector2 velocity = Vector2.Zero;

                // Particles start 32 pixels inside the edge opposite the blow direction, at a
                // random spot along it, with a sideways jitter of Next(-4, 5) * 0.25, that is -1
                // to 1 in quarter steps. A zero direction matches no branch and leaves origin and
                // velocity at zero.
                if (fanDirection.Y < 0)
                {    // BOTTOM
                    origin.X = Game1.RandomNumber.Next((int)MinX, (int)MaxX);
                    origin.Y = MaxY - 32;
                    velocity.X = Game1.RandomNumber.Next(-4, 5) * 0.25f;
                    velocity.Y = -PARTICLE_SPEED;
                }
                else if (fanDirection.Y > 0)
                {     // TOP
                    origin.X = Game1.RandomNumber.Next((int)MinX, (int)MaxX);
                    origin.Y = MinY + 32;
                    velocity.X = Game1.RandomNumber.Next(-4, 5) * 0.25f;
                    velocity.Y = PARTICLE_SPEED;
                }
                else if (fanDirection.X < 0)
                {    // RIGHT SIDE
                    origin.Y = Game1.RandomNumber.Next((int)MinY, (int)MaxY);
                    origin.X = MaxX - 32;
                    velocity.Y = Game1.RandomNumber.Next(-4, 5) * 0.25f;
                    velocity.X = -PARTICLE_SPEED;
                }
                else if (fanDirection.X > 0)
                {     // LEFT SIDE
                    origin.Y = Game1.RandomNumber.Next((int)MinY, (int)MaxY);
                    origin.X = MinX + 32;
                    velocity.Y = Game1.RandomNumber.Next(-4, 5) * 0.25f;
                    velocity.X = PARTICLE_SPEED;
                }


                // Inactive particles start fainter (224 instead of 255) and use a fade speed of 6
                // instead of 3.
                byte alpha = 255;
                byte fadeSpeed = 3;
                if (!IsActive)
                {
                    alpha = 224;
                    fadeSpeed = 6;
                }

                MIRIZOParticleEngine.GetInstance().MakeParticle(origin, velocity, 0, new Rectangle(94, 52, 2, 2), Vector2.One, Color.White, alpha, fadeSpeed, 0, 0, Game1.RandomNumber.Next(4, 8), 1.0f, 0, 0, false);
            }


            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws a 16-pixel light bar along the edge the particles come from, with an 8-pixel
            // darker strip inset 4 pixels inside it.
            if (fanDirection.Y < 0)
            {
                // BOTTOM
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX, (int)MaxY - 16, Width, 16), new Color(190, 187, 199));
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX + 4, (int)MaxY - 12, Width - 8, 8), new Color(124, 119, 142));
            }
            else if (fanDirection.Y > 0)
            {
                // TOP
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX, (int)MinY, Width, 16), new Color(190, 187, 199));
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX + 4, (int)MinY + 4, Width - 8, 8), new Color(124, 119, 142));
            }
            else if (fanDirection.X < 0)
            {
                // RIGHT SIDE
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MaxX - 16, (int)MinY, 16, Height), new Color(190, 187, 199));
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MaxX - 12, (int)MinY + 4, 8, Height - 8), new Color(124, 119, 142));
            }
            else if (fanDirection.X > 0)
            {
                // LEFT SIDE
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX, (int)MinY, 16, Height), new Color(190, 187, 199));
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX + 4, (int)MinY + 4, 8, Height - 8), new Color(124, 119, 142));
            }

        }

        #endregion
    }
}
