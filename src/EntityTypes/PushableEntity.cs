/*
 * Simulates a block that the player can push or kick, and that reacts to tiles and other entities.
 * Each Update either keeps a kicked block at kick speed or slows an unkicked one by friction. It
 * then clamps horizontal and fall speed before handing off to the base update. Push and Kick set
 * horizontal velocity from outside; pushedThisFrame skips friction for one update after a push.
 * The collision handlers pass kicks and pushes on to other pushable entities, activate crumbly
 * blocks, destroy enemy bullets, and play landing sounds or bounce on hard landings.
 */
using System;
using Microsoft.Xna.Framework;

namespace DorroRix
{
    public class PushableEntity : Entity
    {
        private const float DEACCEL_FACTOR_GROUND = 0.9f;
        private const float DEACCEL_FACTOR_AIR = 0.975f;
        protected const float MAX_PUSH_SPEED = 4.0f;
        private const int KICK_SPEED = 8;
        private const float MAX_FALL_SPEED = 24.0f;

        /// <summary>
        /// Recorded in Update just before the base update, so the side-tile handlers play the wall
        /// sound only when the block was not already on a wall at that point.
        /// </summary>
        private bool previousOnWall;

        private bool pushedThisFrame = false;

        protected bool hasBeenKicked = false;

        public PushableEntity()
            : base()
        {
            width = 62;
            height = 62;
            weight = 1.25f;
            collidesWithEntities = true;

            debugColor = new Color(255, 128, 128);
        }

        /// <summary>
        /// Reset to 150 while on the ground and counted down in milliseconds while airborne.
        /// onCollision plays the landing sound only once it reaches zero, so only drops lasting 150
        /// ms or more make that sound.
        /// </summary>
        private int groundNoiseTimer = 150;

        public override void Initialize()
        {
            hasBeenKicked = false;

            base.Initialize();
        }

        public override void Update(int elapsedTimeMilliseconds)
        {
            // A kicked block's speed is raised to at least KICK_SPEED in its current direction, so
            // -3 becomes -8. A zero speed stays zero, which means the stop check below only ends
            // the kick at zero speed or against a wall.
            if (hasBeenKicked)
            {
                if (velocity.X < 0)
                {
                    if (velocity.X > -KICK_SPEED)
                    {
                        velocity.X = -KICK_SPEED;
                    }

                }

                if (velocity.X > 0)
                {
                    if (velocity.X < KICK_SPEED)
                    {
                        velocity.X = KICK_SPEED;
                    }

                }

                if (Math.Abs(velocity.X) < MAX_PUSH_SPEED || OnWall)
                {
                    velocity.X = 0;
                    hasBeenKicked = false;
                }
            }
            else
            {
                // Friction applies only when no push arrived since the last update. On the ground
                // 4 becomes 3.6, then 3.24. The flag is cleared afterwards, so damping resumes
                // unless Push is called again.
                if (!pushedThisFrame)
                {
                    if (onGround)
                    {
                        velocity.X *= DEACCEL_FACTOR_GROUND;
                    }
                    else
                    {
                        velocity.X *= DEACCEL_FACTOR_AIR;
                    }
                }

                pushedThisFrame = false;
            }

            // Any speed past 10 either way is set to exactly 12, so 11 and 20 both become 12.
            if (velocity.X > 10)
                velocity.X = 12;
            if (velocity.X < -10)
                velocity.X = -12;

            if (onGround)
            {
                groundNoiseTimer = 150;
            }
            else
            {
                groundNoiseTimer -= elapsedTimeMilliseconds;
            }

            previousOnWall = OnWall;

            if (velocity.Y > MAX_FALL_SPEED)
                velocity.Y = MAX_FALL_SPEED;

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Ignores a push weaker than the current horizontal speed or below 1 in size. Otherwise it
        /// sets and clamps the speed: a push of 6 against a speed of 2 gives 4.
        /// </summary>
        public virtual void Push(float pushAmount)
        {
            if (Math.Abs(pushAmount) < Math.Abs(Velocity.X))
                return;

            if (Math.Abs(pushAmount) < 1)
                return;

            velocity.X = pushAmount;

            if (velocity.X < -MAX_PUSH_SPEED)
                velocity.X = -MAX_PUSH_SPEED;

            if (velocity.X > MAX_PUSH_SPEED)
                velocity.X = MAX_PUSH_SPEED;

            pushedThisFrame = true;
        }

        public bool HasBeenKicked
        {
            get
            {
                return hasBeenKicked;
            }
        }

        /// <summary>
        /// Repeated kicks are ignored until the current kick ends. A falling block gets a lift to
        /// -2, a resting one to -1, and a rising one keeps its vertical speed.
        /// </summary>
        public void Kick(bool kickRight)
        {
            if (hasBeenKicked == true)
            {
                return;
            }

            // Play Kick Sound

            MIRIZOAudioEngine.GetInstance().PlaySound("impact");

            MIRIZOParticleEngine.GetInstance().MakeP_BloodBits(center);

            hasBeenKicked = true;

            if (kickRight)
            {
                velocity.X = KICK_SPEED;
            }
            else
            {
                velocity.X = -KICK_SPEED;
            }

            if (velocity.Y > 0)
            {
                velocity.Y = -2;
            }
            else
            {
                if (velocity.Y == 0)
                {
                    velocity.Y = -1;
                }
            }
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // Players can kick & pull, do not push.
            if (other is Player_Kicker || other is Player_Puller)
            {
                return;
            }

            // Pushable entities can kick & pull other pushable
            // entities
            if (other is PushableEntity)
            {
                // A kicked block that hits another one sideways passes the kick on in its own
                // direction and stops dead. Its zero speed then also keeps the push step below
                // from firing for this same collision.
                if ((adjVector.X != 0) && hasBeenKicked)
                {
                    bool startKickRight = true;
                    if (Velocity.X < 0)
                    {
                        startKickRight = false;
                    }

                    ((PushableEntity)other).Kick(startKickRight);

                    this.velocity.X = 0;
                    this.hasBeenKicked = false;
                }

                if ((adjVector.X != 0) && (this.Velocity.X != 0))
                {
                    ((PushableEntity)other).Push(this.Velocity.X);
                }

                // A block resting on top of a moving pushable block that is not on a wall is
                // carried along through Push.
                if ((adjVector.Y < 0) && (other.Velocity.X != 0) && (!other.OnWall))
                {
                    this.Push(other.Velocity.X);
                }
            }

            if (other is CrumblyBlock)
            {
                if (adjVector.Y < 0)
                {
                    ((CrumblyBlock)other).Activate();
                }
            }

            // Bullets are destroyed and get no base collision response.
            if (other is EnemyBullet)
            {
                ((EnemyBullet)other).Die();
            }
            else
            {
                if (adjVector.Y < 0 && velocity.Y > 1 && groundNoiseTimer <= 0)
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound("land");
                }

                // Hard landings bounce back at a quarter of the speed, so a speed of 12 becomes
                // -3.
                if (adjVector.Y < 0 && velocity.Y > 8)
                {
                    velocity.Y *= -.25f;
                }

                base.onCollision(other, adjVector);
            }
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            // Tile 1 side hits faster than 4 play the impact sound.
            if ((tileNumber == 1) && (Math.Abs(velocity.X) > 4) && !previousOnWall)
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("land");
            }

            base.onTileCollision_LeftSide(adjVector, tileNumber, tileX, tileY);
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            if ((tileNumber == 1) && (Math.Abs(velocity.X) > 4) && !previousOnWall)
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("land");
            }

            base.onTileCollision_RightSide(adjVector, tileNumber, tileX, tileY);
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            if ((tileNumber == 1) && (velocity.Y > 2))
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("land");
            }

            if ((tileNumber == 1) && (adjVector.Y < 0) && (velocity.Y > 8))
            {
                velocity.Y *= -.25f;
            }

            // Tile 4 bounces harder than tile 1: a speed of 10 becomes -7.
            if ((tileNumber == 4) && (adjVector.Y < 0) && (velocity.Y > 8))
            {
                velocity.Y *= -.7f;
            }

            base.onTileCollision_Floor(adjVector, tileNumber, tileX, tileY);
        }
    }
}
