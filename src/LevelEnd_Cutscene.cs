/*
 * Plays the end-of-level animation of the player character as its own entity: it waits briefly,
 * hops, then makes a higher jump while spinning one full turn, and on landing bursts into poofs,
 * cheers and vanishes, telling the current level a second later that the cutscene is over.
 * AssignInfo picks the body frame, feet tint and facing, and Initialize moves the entity to the
 * level's end point and restarts the phase counter, so both belong before the first Update. Update
 * steps a phase state machine before calling the base entity update, then picks a feet frame from
 * the resulting vertical motion; Draw layers four sprite-sheet pieces that rotate together.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    public class LevelEnd_Cutscene : Entity
    {
        

        #region Constants
        private const float WEIGHT = 0.75f;
        /// <summary>
        /// Milliseconds before the first hop, counted down by elapsed time.
        /// </summary>
        private const int PHASE_0_WAIT_TIME = 50;
        
        /// <summary>
        /// Negative Y velocities move upward on screen; the second jump is the larger of the two.
        /// </summary>
        private const float PHASE_1_SMALL_JUMP_VEL = -7.5f;
        private const int PHASE_2_LARGE_JUMP_VEL = -13;

        /// <summary>
        /// Degrees added to the draw rotation on each Update, not scaled by elapsed time, so a full
        /// 360 degree turn takes 72 updates.
        /// </summary>
        private const float PHASE_2_FLIP_SPEED = 5f;

        /// <summary>
        /// Milliseconds to wait after landing, while the character is hidden, before the level is
        /// told the cutscene has finished.
        /// </summary>
        private const int PHASE_3_WAIT_TIME = 1000;
        #endregion

        private Texture2D texture_player;

        /// <summary>
        /// Column of the body frame in the sprite sheet, in 128-pixel steps; set by AssignInfo.
        /// </summary>
        private int bodyX;
        /// <summary>
        /// Column of the feet frame, recomputed after each Update from ground contact and vertical
        /// speed.
        /// </summary>
        private int feetX;

        /// <summary>
        /// 0 waiting, 1 small hop, 2 large jump with spin, 3 hidden wait, 4 finished; Update has
        /// branches for 0 through 3 only, so nothing more happens at 4.
        /// </summary>
        private int cutscenePhase;
        private int cutsceneTimer;
        private float drawRotation_Degrees = 0f;

        private Color feetDrawColor = Color.White;

        private bool isFacingRight = true;

        public LevelEnd_Cutscene()
            : base()
        {
            this.collidesWithTiles = true;
            this.collidesWithEntities = false;

            this.ignoreAllCollisions = true;

            this.width = 64;
            this.height = 64;

            this.weight = WEIGHT;

            // Fallback position for when no level is loaded; Initialize replaces it with the
            // level's end point.
            this.center = new Vector2(8 * Game1.TILE_SIZE);

            this.debugColor = new Color(64, 64, 255);

            texture_player = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Player/playerSprites");
        }

        /// <summary>
        /// Sets the look from the player's state; the feet tint is picked from bodyX, and any value
        /// outside 0 to 5 gets the last colour. Rotation is reset so a reused instance starts
        /// upright, but the phase is only reset by Initialize.
        /// </summary>
        public void AssignInfo(int bodyX, bool isFacingRight)
        {
            this.bodyX = bodyX;
            this.isFacingRight = isFacingRight;

            this.drawRotation_Degrees = 0f;

            if (bodyX == 0)
            {
                this.feetDrawColor = new Color(152, 122, 96);
            }
            else if (bodyX == 1)
            {
                this.feetDrawColor = new Color(255, 165, 165);
            }
            else if (bodyX == 2)
            {
                this.feetDrawColor = new Color(243, 160, 92);
            }
            else if (bodyX == 3)
            {
                this.feetDrawColor = new Color(134, 134, 95);
            }
            else if (bodyX == 4)
            {
                this.feetDrawColor = new Color(239, 196, 128);
            }
            else if (bodyX == 5)
            {
                this.feetDrawColor = new Color(190, 138, 92);
            }
            else
            {
                this.feetDrawColor = new Color(190, 204, 94);
            }
        }

        public override void Initialize()
        {
            if (Game1.CurrentLevel != null)
            {
                this.center = Game1.CurrentLevel.EndVector;
            }

            // Restarting at phase 0 with the full wait lets the same instance replay the cutscene.
            this.cutscenePhase = 0;
            this.cutsceneTimer = PHASE_0_WAIT_TIME;

            base.Initialize();
        }

        public override void Update(int elapsedTimeMilliseconds)
        {
            // The phase checks run before base.Update, so onGround here has not yet been refreshed
            // for this call.
            if (this.cutscenePhase == 0)
            {
                this.cutsceneTimer -= elapsedTimeMilliseconds;
                if (this.cutsceneTimer <= 0)
                {
                    Game1.Player.PlaySound_Jump();

                    // Leftover negative time is dropped rather than carried into later phases.
                    this.cutsceneTimer = 0;
                    this.velocity.Y = PHASE_1_SMALL_JUMP_VEL;

                    this.cutscenePhase++;
                }
            }
            else if (this.cutscenePhase == 1)
            {
                // Waits for the small hop to land, then launches the large jump at once.
                if (this.onGround)
                {
                    Game1.Player.PlaySound_Jump();

                    this.velocity.Y = PHASE_2_LARGE_JUMP_VEL;

                    this.cutscenePhase++;
                }
            }
            else if (this.cutscenePhase == 2)
            {
                // The spin direction is mirrored with the facing.
                if (this.isFacingRight)
                {
                    this.drawRotation_Degrees -= PHASE_2_FLIP_SPEED;
                }
                else
                {
                    this.drawRotation_Degrees += PHASE_2_FLIP_SPEED;
                }

                // Clamping at plus or minus 360 stops the spin after exactly one turn even if the
                // jump lasts longer than 72 updates; facing right, the angle reaches -360 on the
                // 72nd update and stays there.
                if (this.drawRotation_Degrees < -360f)
                {
                    this.drawRotation_Degrees = -360f;
                }
                if (this.drawRotation_Degrees > 360f)
                {
                    this.drawRotation_Degrees = 360f;
                }

                // Landing ends the spin: five poof particles burst at the center, and from phase 3
                // Draw hides the character.
                if (this.onGround)
                {
                    for (int k = 0; k < 5; k++)
                    {
                        MIRIZOParticleEngine.GetInstance().MakeP_CartoonPoof(this.center);
                    }

                    Game1.Player.PlaySound_Cheer();

                    this.cutsceneTimer = PHASE_3_WAIT_TIME;

                    this.cutscenePhase++;
                }
            }
            else if (this.cutscenePhase == 3)
            {
                // Counts the 1000 ms down; when it runs out the level is notified once, because
                // the phase moves to 4, where no branch matches.
                this.cutsceneTimer -= elapsedTimeMilliseconds;
                if (this.cutsceneTimer <= 0)
                {
                    this.cutsceneTimer = 0;

                    if (Game1.CurrentLevel != null)
                    {
                        Game1.CurrentLevel.CutsceneHasFinished();
                    }

                    this.cutscenePhase++;
                }
            }
            
            // The base entity update runs after the phase logic on every call, phase 4 included.
            base.Update(elapsedTimeMilliseconds);

            // Feet frame: 0 on the ground, 1 while rising or falling slower than 2, 3 when falling
            // faster than 2, and 0 again at exactly 2; e.g. velocity.Y -5 gives frame 1 and 6
            // gives frame 3.
            if (this.onGround)
            {
                this.feetX = 0;
            }
            else
            {
                if (this.velocity.Y < 2)
                {
                    this.feetX = 1;
                }
                else if (this.velocity.Y > 2)
                {
                    this.feetX = 3;
                }
                else
                {
                    this.feetX = 0;
                }
            }
        }

        private SpriteEffects spriteEffects
        {
            get
            {
                if (this.isFacingRight)
                {
                    return SpriteEffects.None;
                }
                return SpriteEffects.FlipHorizontally;
            }
        }

        private float drawRotation_Radians
        {
            get
            {
                return MathHelper.ToRadians(this.drawRotation_Degrees);
            }
        }

        private Vector2 drawPosition_Body
        {
            get
            {
                return this.Center;
            }
        }

        /// <summary>
        /// A fixed offset from the body center, mirrored in X when facing left and rotated with the
        /// body, so the eyes stay on the face during the spin; e.g. facing right at -90 degrees the
        /// (19, -11) offset becomes (-11, -19).
        /// </summary>
        private Vector2 drawPosition_Eyes
        {
            get
            {
                Vector2 v = new Vector2(19, -11);

                if (!this.isFacingRight)
                {
                    v.X = v.X * -1;
                }

                v = Vector2.Transform(v, Matrix.CreateRotationZ(this.drawRotation_Radians));

                return this.drawPosition_Body + v;
            }
        }

        private Vector2 drawPosition_Mouth
        {
            get
            {
                Vector2 v = new Vector2(18, 7);

                if (!this.isFacingRight)
                {
                    v.X = v.X * -1;
                }

                v = Vector2.Transform(v, Matrix.CreateRotationZ(this.drawRotation_Radians));

                return this.drawPosition_Body + v;
            }
        }

        /// <summary>
        /// Same rotation scheme as the eyes, applied to the feet offset below the body center.
        /// </summary>
        private Vector2 drawPosition_Feet
        {
            get
            {
                Vector2 v = new Vector2(-3, 19);

                if (!this.isFacingRight)
                {
                    v.X = v.X * -1;
                }

                v = Vector2.Transform(v, Matrix.CreateRotationZ(this.drawRotation_Radians));

                return this.Center + v;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Nothing is drawn from phase 3 on, so the character vanishes at the landing poof.
            if (this.cutscenePhase >= 3)
            {
                return;
            }

            // Layers are drawn body, eyes, mouth, feet; each uses the middle of its source
            // rectangle as origin, so it rotates in place at the point its position property
            // gives, and all share the flip so the art mirrors along with the offsets.
            spriteBatch.Draw(this.texture_player, this.drawPosition_Body, new Rectangle(this.bodyX * 128, 0, 128, 128), Color.White, this.drawRotation_Radians, new Vector2(64, 64), 1f, this.spriteEffects, 0);
            spriteBatch.Draw(this.texture_player, this.drawPosition_Eyes, new Rectangle(432, 128, 80, 32), Color.White, this.drawRotation_Radians, new Vector2(40, 16), 1f, this.spriteEffects, 0);
            spriteBatch.Draw(this.texture_player, this.drawPosition_Mouth, new Rectangle(224, 192, 48, 32), Color.White, this.drawRotation_Radians, new Vector2(24, 16), 1f, this.spriteEffects, 0);
            // Only the feet are tinted, with the colour chosen in AssignInfo; their column comes
            // from feetX.
            spriteBatch.Draw(this.texture_player, this.drawPosition_Feet, new Rectangle(this.feetX * 128, 224, 128, 48), this.feetDrawColor, this.drawRotation_Radians, new Vector2(64, 24), 1f, this.spriteEffects, 0);
        }
    }
}
