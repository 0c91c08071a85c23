/*
 * Holds the state of one pooled particle and advances it on each update: velocity, rotation, scale
 * and alpha change by fixed steps per update, while lifetime and animation timing use elapsed
 * milliseconds. SetParameters revives it with new settings, Reset marks it dead and moves it
 * off-screen, and Update kills it when it shrinks below 4 pixels, fades out, or ends its animation
 * with dieOnAnimEnd set. Draw picks the animation frame by stepping right across the sheet from
 * texCoords.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    public class Particle
    {
        private bool alive = true;

        private Color colour = Color.White;
        private Rectangle texCoords = new Rectangle(0, 0, 0, 0);

        private Vector2 center = Vector2.Zero;
        private Vector2 origin = Vector2.Zero;
        private Vector2 velocity = Vector2.Zero;

        /// <summary>
        /// After 5000 ms of life the fade is forced to 10 per update, so even particles set to not
        /// fade vanish within 26 more updates.
        /// </summary>
        private const int MAX_PARTICLE_LIFETIME_IN_MILSEC = 5000;
        private const int MIN_PARTICLE_SIZE_IN_PIXELS = 4;
        private float lifeTimer;

        private int fps = 20;
        private int animMaxFrame;
        private int animFrame;
        private float animTimer;
        private bool dieOnAnimEnd;

        private float scale = 1f;
        private float scaleFactor = 1f;
        private float rotation;
        private float rotationSpeed;
        private float weight;
        private float alpha = 255f;
        private float fadeSpeed;

        public bool Alive
        {
            get
            {
                return this.alive;
            }
        }

        public void SetParameters(Vector2 center, Vector2 velocity, float weight, Rectangle texCoords, Vector2? origin, Color colour, byte alpha, float fadeSpeed, float rotation, float rotationSpeed_inDeg, float scale, float scaleFactor, int fps, int animMaxFrame, bool dieOnAnimEnd)
        {
            this.center = center;
            this.velocity = velocity;
            this.weight = weight;
            this.texCoords = texCoords;

            if (!origin.HasValue)
            {
                // Integer halves of the source size, so scaling and rotation pivot on the frame's
                // middle.
                this.origin = new Vector2(this.texCoords.Width / 2, this.texCoords.Height / 2);
            }
            else
            {
                this.origin = origin.Value;
            }

            this.colour = colour;
            this.alpha = alpha;
            this.fadeSpeed = fadeSpeed;

            this.rotation = rotation;
            this.rotationSpeed = MathHelper.ToRadians(rotationSpeed_inDeg);

            this.scale = scale;
            this.scaleFactor = scaleFactor;

            // A non-positive fps becomes 500, which makes the frame step 2 ms in Update.
            if (fps <= 0)
            {
                fps = 500;
            }
            this.fps = fps;
            // animMaxFrame is the last frame index, so 0 means a single frame.
            if (animMaxFrame < 0)
            {
                animMaxFrame = 0;
            }
            this.animMaxFrame = animMaxFrame;
            this.dieOnAnimEnd = dieOnAnimEnd;

            this.animFrame = 0;
            this.animTimer = 0f;

            this.alive = true;
            this.lifeTimer = 0f;
        }

        public void Reset()
        {
            this.center.X = -1024f;
            this.center.Y = -1024f;

            this.alive = false;
        }

        public void Update(float elapsedTimeMilliseconds)
        {
            if (!this.Alive)
            {
                return;
            }

            this.lifeTimer += elapsedTimeMilliseconds;
            if (this.lifeTimer >= MAX_PARTICLE_LIFETIME_IN_MILSEC)
            {
                this.fadeSpeed = 10f;
            }

            // Gravity scaled by weight is added per update, not per millisecond; weight 0 keeps
            // velocity constant and a negative weight reverses the pull.
            this.velocity += Game1.Gravity * this.weight;
            this.center += this.velocity;

            this.rotation += this.rotationSpeed;

            // Same as multiplying scale by scaleFactor, e.g. 4 times 0.975 gives 3.9. The particle
            // dies once its larger side times scale is under 4 pixels, e.g. a 12-pixel frame below
            // scale 1/3.
            this.scale += (this.scale * this.scaleFactor) - this.scale;
            if (Math.Max(this.texCoords.Width, this.texCoords.Height) * this.scale < MIN_PARTICLE_SIZE_IN_PIXELS)
            {
                this.alive = false;
            }

            this.alpha -= this.fadeSpeed;

            if (this.alpha <= 0)
            {
                this.alive = false;
            }

            this.animTimer += elapsedTimeMilliseconds;
            // 1000 / fps is integer division, e.g. 16 fps gives 62 ms per frame; stepping past
            // animMaxFrame wraps to 0 and, with dieOnAnimEnd, kills the particle. The timer is
            // zeroed, not reduced, so leftover time is dropped.
            if (this.animTimer >= 1000 / this.fps)
            {
                this.animTimer = 0f;

                this.animFrame++;
                if (this.animFrame > this.animMaxFrame)
                {
                    this.animFrame = 0;
                    if (this.dieOnAnimEnd)
                    {
                        this.alive = false;
                    }
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (!this.Alive)
            {
                return;
            }

            // Frame n is the rectangle n widths to the right of texCoords; the float alpha is cast
            // to a byte for the draw colour.
            spriteBatch.Draw(MIRIZOParticleEngine.ParticleTexture, this.center, new Rectangle(this.texCoords.X + (this.texCoords.Width * this.animFrame), this.texCoords.Y, this.texCoords.Width, this.texCoords.Height), new Color((int)this.colour.R, (int)this.colour.G, (int)this.colour.B, (byte)this.alpha), this.rotation, this.origin, this.scale, SpriteEffects.None, 0);
        }
    }
}
