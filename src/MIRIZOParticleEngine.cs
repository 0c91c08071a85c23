/*
 * Keeps a fixed pool of 256 reusable particles and a set of preset effects that configure them.
 * The single instance, made lazily by GetInstance, loads the particle texture and fills the static
 * pool; until then the pool is empty and the static Update and Draw loop over nothing. Each MakeP_
 * preset calls MakeParticle, which takes the first dead particle in the pool and sets its
 * parameters, or drops the request when all are alive. Update rebuilds the active list from the
 * pool and advances those particles, and Draw renders the list found by the latest Update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    public class MIRIZOParticleEngine
    {
        #region Utility
        private const string PARTICLE_TEXTURE_LOCATION = "Sprites/Particles/particles";
        private const int MAX_NUMBER_OF_PARTICLES = 256;

        private static MIRIZOParticleEngine instance;
        /// <summary>
        /// The pool holds every particle ever created; activeParticles is a snapshot of the live
        /// ones taken at each Update.
        /// </summary>
        private static List<Particle> particleList = new List<Particle>();
        private static List<Particle> activeParticles = new List<Particle>();
        private static Texture2D particleTexture;

        public static MIRIZOParticleEngine GetInstance()
        {
            // The first call is what loads the texture through Game1.Instance.Content and fills
            // the pool.
            if (instance == null)
            {
                instance = new MIRIZOParticleEngine();
            }
            return instance;
        }

        private MIRIZOParticleEngine()
        {
            this.customLoadContent();
        }

        public static List<Particle> AllParticles
        {
            get
            {
                return particleList;
            }
        }

        public static List<Particle> ActiveParticles
        {
            get
            {
                return activeParticles;
            }
        }

        public static Texture2D ParticleTexture
        {
            get
            {
                return particleTexture;
            }
        }

        private void customLoadContent()
        {
            particleTexture = Game1.Instance.Content.Load<Texture2D>(PARTICLE_TEXTURE_LOCATION);

            // New particles start with alive set to true, so the reset that follows is what marks
            // the whole pool as free.
            for (int k = 0; k < MAX_NUMBER_OF_PARTICLES; k++)
            {
                particleList.Add(new Particle());
            }

            ResetParticles();
        }

        /// <summary>
        /// Kills every particle at once and parks it off-screen; the active list keeps its entries
        /// until the next Update, and Draw skips them as dead.
        /// </summary>
        public static void ResetParticles()
        {
            foreach (Particle p in MIRIZOParticleEngine.particleList)
            {
                p.Reset();
            }
        }

        /// <summary>
        /// Linear scan from the front of the pool, so the earliest free slot is reused first;
        /// returns null when all 256 are alive.
        /// </summary>
        private Particle getInactiveParticle()
        {
            foreach (Particle p in MIRIZOParticleEngine.particleList)
            {
                if (!p.Alive)
                {
                    p.Reset();
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Full form; the arguments go straight to Particle.SetParameters, which uses the center of
        /// texCoords when origin is null.
        /// </summary>
        public void MakeParticle(Vector2 center, Vector2 velocity, float weight, Rectangle texCoords, Vector2? origin, Color colour, byte alpha, float fadeSpeed, float rotation, float rotationSpeed_inDeg, float scale, float scaleFactor, int fps, int animMaxFrame, bool dieOnAnimEnd)
        {
            Particle p = this.getInactiveParticle();

            // A full pool means the effect is silently skipped.
            if (p == null)
            {
                return;
            }

            p.SetParameters(center, velocity, weight, texCoords, origin, colour, alpha, fadeSpeed, rotation, rotationSpeed_inDeg, scale, scaleFactor, fps, animMaxFrame, dieOnAnimEnd);
        }

        /// <summary>
        /// Short form for animated one-shot effects: no gravity, white at full alpha, no fade or
        /// spin, fixed scale 4, and the particle dies after its last frame.
        /// </summary>
        public void MakeParticle(Vector2 center, Vector2 velocity, Rectangle texCoords, int fps, int animMaxFrame)
        {
            Particle p = this.getInactiveParticle();

            if (p == null)
            {
                return;
            }

            p.SetParameters(center, velocity, 0f, texCoords, null, Color.White, 255, 0f, 0f, 0f, 4, 1f, fps, animMaxFrame, true);
        }
        #endregion

        /// <summary>
        /// A stationary splat with a random starting angle that grows 2.5% and fades 12 per update,
        /// so from alpha 224 it is gone on the 19th update.
        /// </summary>
        public void MakeP_BloodSplat(Vector2 center)
        {
            this.MakeParticle(center,
                Vector2.Zero,
                0f,
                new Rectangle(12, 0, 60, 60),
                null,
                Color.White,
                224,
                12f,
                MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()),
                0f,
                2.5f,
                1.025f,
                0,
                0,
                false);

            float rand = 0f;
            Vector2 rndVect2 = Vector2.Zero;

            // Four drops start 32 pixels out along a random direction and keep moving that way at
            // 3 to 6 pixels per update (Next's upper bound is exclusive) under full gravity, with
            // scale 4.0 to 5.0 shrinking 2.5% per update.
            for (int k = 0; k < 4; k++)
            {
                rand = (Game1.RandomNumber.Next(40, 51) / 10f);
                rndVect2 = MIRIZOUtility.GetRandomVector2();

                this.MakeParticle(center + (rndVect2 * 32),
                    rndVect2 * Game1.RandomNumber.Next(3, 7),
                    1f,
                    new Rectangle(0, 0, 12, 12),
                    null,
                    Color.White,
                    224,
                    5f,
                    0f,
                    0f,
                    rand,
                    0.975f,
                    1,
                    0,
                        false);
            }
        }

        /// <summary>
        /// Five drops like those of MakeP_BloodSplat, at speeds of 3 to 5.
        /// </summary>
        public void MakeP_BloodBits(Vector2 center)
        {
            float rand = 0f;
            Vector2 rndVect2 = Vector2.Zero;

            for (int k = 0; k < 5; k++)
            {
                rand = (Game1.RandomNumber.Next(40, 51) / 10f);
                rndVect2 = MIRIZOUtility.GetRandomVector2();

                this.MakeParticle(center + (rndVect2 * 32),
                    rndVect2 * Game1.RandomNumber.Next(3, 6),
                    1f,
                    new Rectangle(0, 0, 12, 12),
                    null,
                    Color.White,
                    224,
                    5f,
                    0f,
                    0f,
                    rand,
                    0.975f,
                    1,
                    0,
                        false);
            }
        }

        /// <summary>
        /// One slow drop with no offset, scale 0.6 to 1.7, under half gravity; the loop runs once.
        /// </summary>
        public void MakeP_BloodDrip(Vector2 center)
        {
            float rand = 0f;
            Vector2 rndVect2 = Vector2.Zero;

            for (int k = 0; k < 1; k++)
            {
                rand = (Game1.RandomNumber.Next(6, 18) / 10f);
                rndVect2 = MIRIZOUtility.GetRandomVector2(180 - 20, 180 + 20);

                this.MakeParticle(center,
                    rndVect2,
                    0.5f,
                    new Rectangle(0, 0, 12, 12),
                    null,
                    Color.White,
                    224,
                    5f,
                    0f,
                    0f,
                    rand,
                    0.99f,
                    1,
                    0,
                        false);
            }
        }

        /// <summary>
        /// An animated burst of six frames (0 to 5) at 16 fps: 1000 / 16 gives 62 ms per frame, so
        /// after about 372 ms the frame counter wraps and the particle dies. Five light bits with
        /// quarter gravity then scatter from 32 pixels out.
        /// </summary>
        public void MakeP_Explosion(Vector2 center)
        {
            this.MakeParticle(center,
                Vector2.Zero,
                0f,
                new Rectangle(0, 60, 32, 32),
                null,
                Color.White,
                255,
                0f,
                0f,
                0f,
                5f,
                1f,
                16,
                5,
                true);

            float rand = 0f;
            Vector2 rndVect2 = Vector2.Zero;

            for (int k = 0; k < 5; k++)
            {
                rand = (Game1.RandomNumber.Next(40, 51) / 10f);
                rndVect2 = MIRIZOUtility.GetRandomVector2();

                this.MakeParticle(center + (rndVect2 * 32),
                    rndVect2 * Game1.RandomNumber.Next(1, 5),
                    0.25f,
                    new Rectangle(72, 0, 14, 14),
                    null,
                    Color.White,
                    224,
                    6f,
                    0f,
                    0f,
                    rand,
                    0.975f,
                    0,
                    0,
                        false);
            }
        }

        /// <summary>
        /// A single bit like those of MakeP_Explosion, but starting 12 pixels out, slower and
        /// fading 12 per update.
        /// </summary>
        public void MakeP_FireBits(Vector2 center)
        {
            float rand = 0f;
            Vector2 rndVect2 = Vector2.Zero;

            for (int k = 0; k < 1; k++)
            {
                rand = (Game1.RandomNumber.Next(10, 25) / 10f);
                rndVect2 = MIRIZOUtility.GetRandomVector2();

                this.MakeParticle(center + (rndVect2 * 12),
                    rndVect2 * Game1.RandomNumber.Next(1, 4),
                    0.25f,
                    new Rectangle(72, 0, 14, 14),
                    null,
                    Color.White,
                    224,
                    12f,
                    0f,
                    0f,
                    rand,
                    0.975f,
                    0,
                    0,
                        false);
            }
        }

        /// <summary>
        /// Spawns 40 pixels ahead along the velocity direction. With no fade it lives until its
        /// size drops under 4 pixels: 14 times 2.5, shrinking by 0.925 per update, falls below 4
        /// after 28 updates.
        /// </summary>
        public void MakeP_ButtonFeedback(Vector2 center, Vector2 velocity)
        {
            this.MakeParticle(center + (MIRIZOUtility.SafeNormalize(velocity) * 40),
                velocity,
                0f,
                new Rectangle(72, 0, 14, 14),
                null,
                Color.White,
                255,
                0f,
                0f,
                0f,
                2.5f,
                0.925f,
                0,
                0,
                    false);
        }

        /// <summary>
        /// Negative weight makes gravity push the ember the opposite way; fade is a random 4 to 11
        /// per update, and the shrink is slow at 0.995.
        /// </summary>
        public void MakeP_Embers(Vector2 center)
        {
            float rand = 0f;
            Vector2 rndVect2 = Vector2.Zero;

            for (int k = 0; k < 1; k++)
            {
                rand = (Game1.RandomNumber.Next(4, 16) / 10f);
                rndVect2 = MIRIZOUtility.GetRandomVector2(0 - 45, 0 + 45);

                this.MakeParticle(center + (rndVect2 * 12),
                    rndVect2 * Game1.RandomNumber.Next(1, 4),
                    -0.25f,
                    new Rectangle(72, 0, 14, 14),
                    null,
                    Color.White,
                    224,
                    Game1.RandomNumber.Next(4, 12),
                    0f,
                    0f,
                    rand,
                    0.995f,
                    0,
                    0,
                        false);
            }
        }

        /// <summary>
        /// Drifts sideways at -2 to 2 pixels per update with negative weight, starting at alpha 128
        /// and fading 3 per update, so it lasts at most 43 updates.
        /// </summary>
        public void MakeP_Bubble(Vector2 center)
        {
            this.MakeParticle(center,
                new Vector2(Game1.RandomNumber.Next(-2, 3), 0f),
                -0.5f,
                new Rectangle(0, 92, 32, 32),
                null,
                Color.White,
                128,
                3f,
                0f,
                0f,
                Game1.RandomNumber.Next(10, 20) * 0.1f,
                0.99f,
                0,
                0,
                    false);
        }

        /// <summary>
        /// Six drops spread -25 to 24 pixels along X, thrown at 4 to 11 times a random vector under
        /// full gravity.
        /// </summary>
        public void MakeP_Splash(Vector2 center)
        {
            Vector2 randomVel = Vector2.Zero;
            for (int k = 0; k < 6; k++)
            {
                randomVel = MIRIZOUtility.GetRandomVector2(-30, 31);

                this.MakeParticle(center + new Vector2(Game1.RandomNumber.Next(-25, 25), 0f),
                    randomVel * Game1.RandomNumber.Next(4, 12),
                    1f,
                    new Rectangle(0, 92, 32, 32),
                    null,
                    Color.White,
                    192,
                    8f,
                    0f,
                    0f,
                    Game1.RandomNumber.Next(5, 10) * 0.1f,
                    0.99f,
                    0,
                    0,
                        false);
            }
        }

        /// <summary>
        /// Turned to match the velocity, growing 5% and fading 32 per update, so it lasts 8
        /// updates.
        /// </summary>
        public void MakeP_Kick(Vector2 center, Vector2 velocity)
        {
            this.MakeParticle(center,
                velocity,
                0f,
                new Rectangle(140, 0, 60, 60),
                null,
                Color.White,
                255,
                32f,
                MIRIZOUtility.Vector2ToRadians(velocity),
                0f,
                4f,
                1.05f,
                0,
                0,
                false);
        }

        /// <summary>
        /// Appears at a random spot up to 80 pixels from center, turns 0.75 degrees per update, and
        /// with no fade lasts until shrinking by 0.925 takes it under 4 pixels.
        /// </summary>
        public void MakeP_Shiny(Vector2 center)
        {
            this.MakeParticle(center + new Vector2(Game1.RandomNumber.Next(-80, 80), Game1.RandomNumber.Next(-80, 80)),
                Vector2.Zero,
                0f,
                new Rectangle(132, 108, 20, 20),
                null,
                Color.White,
                192,
                0f,
                MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()),
                -0.75f,
                Game1.RandomNumber.Next(32, 64) * 0.1f,
                0.925f,
                0,
                0,
                false);
        }

        /// <summary>
        /// Same cloud region as the puffs below, but larger (scale 4.0 to 7.4) and shrinking fast
        /// at 0.85; a scale-4.0 poof lasts 23 updates before 40 times its scale drops under 4.
        /// </summary>
        public void MakeP_CartoonPoof(Vector2 center)
        {
            this.MakeParticle(center,
                -MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(0, 5),
                0f,
                new Rectangle(252, 56, 40, 40),
                null,
                Color.White,
                255,
                0f,
                MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()),
                Game1.RandomNumber.Next(-15, 15) * 0.1f,
                Game1.RandomNumber.Next(40, 75) * 0.1f,
                0.85f,
                0,
                0,
                false);
        }

        /// <summary>
        /// The three puffs differ only in where the velocity comes from, their scale range and
        /// their shrink rate; this one picks its own random drift of 0 to 4 pixels per update.
        /// </summary>
        public void MakeP_LittlePuff(Vector2 center)
        {
            this.MakeParticle(center,
                MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(0, 5),
                0f,
                new Rectangle(252, 56, 40, 40),
                null,
                Color.White,
                255,
                0f,
                MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()),
                Game1.RandomNumber.Next(-15, 15) * 0.1f,
                Game1.RandomNumber.Next(10, 20) * 0.1f,
                0.95f,
                0,
                0,
                false);
        }

        public void MakeP_WalkPuff(Vector2 center, Vector2 velocity)
        {
            this.MakeParticle(center,
                velocity,
                0f,
                new Rectangle(252, 56, 40, 40),
                null,
                Color.White,
                255,
                0f,
                MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()),
                Game1.RandomNumber.Next(-15, 15) * 0.1f,
                Game1.RandomNumber.Next(12, 16) * 0.1f,
                0.95f,
                0,
                0,
                false);
        }

        public void MakeP_KickPuff(Vector2 center, Vector2 velocity)
        {
            this.MakeParticle(center,
                velocity,
                0f,
                new Rectangle(252, 56, 40, 40),
                null,
                Color.White,
                255,
                0f,
                MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()),
                Game1.RandomNumber.Next(-15, 15) * 0.1f,
                Game1.RandomNumber.Next(16, 20) * 0.1f,
                0.85f,
                0,
                0,
                false);
        }

        /// <summary>
        /// Starts 64 to 127 velocity-lengths out from center and moves at 4 to 23 times the given
        /// velocity, so the argument acts as a direction that is scaled here.
        /// </summary>
        public void MakeP_LevelClearCloud(Vector2 center, Vector2 velocity)
        {
            this.MakeParticle(center + (velocity * Game1.RandomNumber.Next(64, 128)),
                velocity * Game1.RandomNumber.Next(4, 24),
                0f,
                new Rectangle(252, 56, 40, 40),
                null,
                Color.White,
                255,
                0f,
                MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()),
                Game1.RandomNumber.Next(-15, 15) * 0.1f,
                Game1.RandomNumber.Next(32, 64) * 0.1f,
                0.95f,
                0,
                0,
                false);
        }

        /// <summary>
        /// Keeps its velocity (weight 0) and size (factor 1) and fades 1 per update, lasting 255
        /// updates; the starting rotation is passed straight to Particle, which uses it as radians,
        /// while the -5 to 5 spin is in degrees.
        /// </summary>
        public void MakeP_FallingLeaf(Vector2 center, Vector2 velocity)
        {
            this.MakeParticle(center,
                velocity,
                0f,
                new Rectangle(252, 96, 24, 24),
                null,
                Color.White,
                255,
                1f,
                Game1.RandomNumber.Next(0, 360),
                Game1.RandomNumber.Next(-5, 6),
                Game1.RandomNumber.Next(8, 16) * 0.1f,
                1f,
                0,
                0,
                false);
        }

        /// <summary>
        /// Rebuilding the list from the whole pool picks up particles spawned since the last call
        /// and drops dead ones; particles that die during this loop stay listed until the next
        /// call.
        /// </summary>
        public static void Update(float elapsedTimeMilliseconds)
        {
            activeParticles.Clear();
            foreach (Particle p in particleList)
            {
                if (p.Alive)
                {
                    activeParticles.Add(p);
                }
            }

            foreach (Particle p in MIRIZOParticleEngine.ActiveParticles)
            {
                p.Update(elapsedTimeMilliseconds);
            }
        }

        /// <summary>
        /// Uses the list from the latest Update; dead entries are skipped by Particle.Draw, and
        /// particles spawned after that Update appear only after the next one.
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch)
        {
            foreach (Particle p in MIRIZOParticleEngine.ActiveParticles)
            {
                p.Draw(spriteBatch);
            }
        }
    }
}
