/*
 * Drives the playable character. Each Update reads keyboard and gamepad state from Game1 and turns
 * it into velocity changes, jumps, kicks, pause and restart. It then hands movement to the base
 * Update and afterwards derives animation, particles and sounds from the resulting onGround,
 * inWater and velocity. Collision callbacks route hazards and special objects into Die, which
 * spawns a corpse and sets justDied so the next Update respawns the player at the level start with
 * freshly randomized looks. Draw builds the body, eyes, mouth and feet from one sprite sheet,
 * using the tilt and feet frame computed in Update. Both Update and Draw stop once total deaths
 * reach 100.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;


namespace DorroRix
{
    public class Player : Entity
    {
        /// <summary>
        /// Stick deflection beyond this on the X axis counts as a left or right press, so small
        /// drift near center is ignored.
        /// </summary>
        private const float THUMBSTICK_THRESHHOLD = 0.4f;

        /// <summary>
        /// Soft horizontal speed cap; Update damps speed above it rather than clamping it.
        /// </summary>
        private const int MOVE_SPEED = 7;

        /// <summary>
        /// Horizontal velocity added each frame while a direction is held, higher on the ground
        /// than in the air.
        /// </summary>
        private const float ACCEL_SPEED_GROUND = 1.25f;
        private const float ACCEL_SPEED_AIR = 1.00f;

        /// <summary>
        /// Multipliers applied each frame to horizontal velocity when no direction is held; the air
        /// value keeps most momentum, e.g. 10 drops to 8 on the ground but to 9.75 in the air after
        /// one frame.
        /// </summary>
        private const float DEACCEL_FACTOR_GROUND = 0.8f;
        private const float DEACCEL_FACTOR_AIR = 0.975f;
        
        /// <summary>
        /// Falling faster than this (23.5) triggers the fall yell and fatal landings; 5 below it
        /// the tilt snaps face first.
        /// </summary>
        private const float TERMINAL_VELOCITY = 17.5f + 6f;

        /// <summary>
        /// A jump sets vertical velocity to -15; a press is remembered for 80 ms so a jump pressed
        /// just before landing still fires.
        /// </summary>
        private const int JUMP_POWER = 15;
        private const int JUMP_INPUT_WINDOW = 80;

        /// <summary>
        /// Bounds in milliseconds for the random gap between walking puffs.
        /// </summary>
        private const int WALK_PUFF_TIME_MIN = 25;
        private const int WALK_PUFF_TIME_MAX = 400;

        /// <summary>
        /// Bounds in milliseconds for the random gap between blinks; the eyes stay closed for
        /// BLINK_DURATION after each gap runs out.
        /// </summary>
        private const int BLINK_TIME_MAX = 3200;
        private const int BLINK_TIME_MIN = 800;
        private const int BLINK_DURATION = 100;

        /// <summary>
        /// Feet frames advance every 1000 / 20 = 50 ms while walking; a kick holds the kick frame
        /// for 250 ms.
        /// </summary>
        private const int FEET_FPS = 20;
        private const int FEET_KICK_TIME = 250;

        Texture2D texture_player;

        /// <summary>
        /// Tint for the feet sprite, picked in RandomizeAttributes to match the current body.
        /// </summary>
        Color feetDrawColor = Color.White;

        /// <summary>
        /// Sprite sheet column indices chosen by RandomizeAttributes; feetX is instead the current
        /// feet animation frame, and it also drives the body bob in drawPosition_Body.
        /// </summary>
        private int bodyX;
        private int eyeX;
        private int eyeY;
        private int mouthX;
        private int feetX;

        /// <summary>
        /// Countdown timers in milliseconds, each reduced by elapsed time in Update.
        /// </summary>
        private int jumpInputTimer;
        /// <summary>
        /// Positive means the eyes are open; between 0 and -BLINK_DURATION the closed-eye cell is
        /// drawn.
        /// </summary>
        private int blinkTimer = 1000;
        private int walkPuffTimer;
        private int feetAnimTimer;
        private int kickAnimTimer;
        private int bubbleTimer;
        /// <summary>
        /// Counts down only while on the ground and is reset to 250 after each yell, so a yell
        /// plays at most once per airborne stretch and the next needs 250 ms of standing first.
        /// </summary>
        private int fallYellTimer = 250;

        /// <summary>
        /// Last frame's inWater, compared in Update to detect entering or leaving water.
        /// </summary>
        private bool previousInWater;

        bool isFacingRight = true;

        /// <summary>
        /// Tilt applied to every sprite layer; it grows positive when facing right.
        /// </summary>
        private float drawRotation_Degrees;

        /// <summary>
        /// Not constant: after each bubble it is reset to a random 2 to 5, so the gap between
        /// bubbles varies.
        /// </summary>
        private int BUBBLES_PER_SEC = 10;

        /// <summary>
        /// Set by Die; the next Update consumes it to respawn, and while it is set further Die
        /// calls add no death.
        /// </summary>
        private bool justDied;

        /// <summary>
        /// Velocity snapshot taken after input but before base.Update; Die reads it because Die
        /// itself zeroes velocity.
        /// </summary>
        private Vector2 previousVelocity = Vector2.Zero;

        public Player()
            : base()
        {
            collidesWithTiles = true;
            collidesWithEntities = true;

            width = 64;
            height = 64;

            weight = 1.25f;

            // First spawn is 8 tiles along both axes; respawns use the level's StartVector
            // instead.
            center = new Vector2(Game1.TILE_SIZE * 8.0f);

            RandomizeAttributes();

            debugColor = new Color(64, 64, 255);

            texture_player = Game1.Instance.Content.Load<Texture2D>("Sprites/Player/playerSprites");
        }

        public int BodyX { get { return bodyX; } }

        /// <summary>
        /// Picks a random appearance. Random.Next excludes its upper bound, so bodyX is 0 to 6,
        /// eyeX 0 to 3, eyeY 0 to 1 and mouthX 0 to 7.
        /// </summary>
        private void RandomizeAttributes()
        {
            bodyX = Game1.RandomNumber.Next(0, 7);

            eyeX = 0;
            eyeY = 0;
            // Redraws until the pair isn't (0, 0); both values are non-negative, so their sum is 0
            // only in that case.
            while (eyeX + eyeY == 0)
            {
                eyeX = Game1.RandomNumber.Next(0, 4);
                eyeY = Game1.RandomNumber.Next(0, 2);
            }
            // One chance in 25 of eye column 4, which the loop above never yields; eyeY is kept.
            if (Game1.RandomNumber.Next(0, 25) == 0)
            {
                eyeX = 4;
            }

            mouthX = Game1.RandomNumber.Next(0, 8);

            // feetX is an animation frame rather than a look, so it restarts at 0.
            feetX = 0;

            // Feet tint per body column; any value other than 0 to 5 takes the last branch.
            if (bodyX == 0)
            {
                feetDrawColor = new Color(152, 122, 96);
            }
            else if (bodyX == 1)
            {
                feetDrawColor = new Color(255, 165, 165);
            }
            else if (bodyX == 2)
            {
                feetDrawColor = new Color(243, 160, 92);
            }
            else if (bodyX == 3)
            {
                feetDrawColor = new Color(134, 134, 95);
            }
            else if (bodyX == 4)
            {
                feetDrawColor = new Color(239, 196, 128);
            }
            else if (bodyX == 5)
            {
                feetDrawColor = new Color(190, 138, 92);
            }
            else
            {
                feetDrawColor = new Color(190, 204, 94);
            }
        }

        /// <summary>
        /// Maps the body column to the prefix of the character's sound names, and any unmatched
        /// value keeps the default. For example, body 3 with the jump suffix plays "panda_jump".
        /// </summary>
        private string getAnimalNameFromBodyType()
        {
            string result = "giraffe";
            switch (BodyX)
            {
                case 0:
                    result = "giraffe";
                    break;
                case 1:
                    result = "pig";
                    break;
                case 2:
                    result = "cat";
                    break;
                case 3:
                    result = "panda";
                    break;
                case 4:
                    result = "dog";
                    break;
                case 5:
                    result = "beaver";
                    break;
                case 6:
                    result = "dragon";
                    break;
            }
            return result;
        }

        public void PlaySound_Jump()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound(getAnimalNameFromBodyType() + "_jump");
        }

        private void playSound_Fall()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound(getAnimalNameFromBodyType() + "_fall");
        }

        public void PlaySound_Cheer()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound(getAnimalNameFromBodyType() + "_cheer");
        }

        private void playSound_Die()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound(getAnimalNameFromBodyType() + "_die");
        }

        private void playSound_Kick()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound(getAnimalNameFromBodyType() + "_kick");
        }

        public bool IsFacingRight { get { return isFacingRight; } }

        /// <summary>
        /// Order matters: input changes velocity first, base.Update then moves the player, and the
        /// effects below read the state after movement.
        /// </summary>
        public override void Update(int elapsedTimeMilliseconds)
        {
            // Once 100 total deaths are reached the player is frozen here and hidden in Draw.
            if (GameState_Playing.GetInstance().TotalDeaths >= 100)
            {
                return;
            }
            // Blink cycle: with a gap of 1000 ms the eyes stay open for 1000 ms and closed until
            // the timer passes -100, and then a new gap starts.
            blinkTimer -= elapsedTimeMilliseconds;
            if (blinkTimer < -BLINK_DURATION)
            {
                blinkTimer = Game1.RandomNumber.Next(BLINK_TIME_MIN, BLINK_TIME_MAX);
            }

            // Respawn for a death on the previous frame: new looks, position at the level start,
            // and a cluster of poofs.
            if (justDied) 
            {
                RandomizeAttributes();
                center = Game1.CurrentLevel.StartVector;
                justDied = false;

                for (int i = 0; i < 5; i++)
                {
                    MIRIZOParticleEngine.GetInstance().MakeP_CartoonPoof(center);
                }
            }

            // Reset every frame so the water halving (1.25 to 0.625) never compounds.
            weight = 1.25f;
            if (inWater)
            {
                weight *= 0.5f;
            }

            /*****************/
            /* Input Handing */
            /*****************/

            #region input handling

            if (onGround)
            {
                // On the ground a held direction also turns the player; in the air, in the branch
                // below, facing stays fixed.
                if (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Left) || Game1.Gps.DPad.Left == ButtonState.Pressed || Game1.Gps.ThumbSticks.Left.X < -THUMBSTICK_THRESHHOLD)
                {
                    velocity.X -= ACCEL_SPEED_GROUND;
                    isFacingRight = false;
                }
                else if (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Right) || Game1.Gps.DPad.Right == ButtonState.Pressed || Game1.Gps.ThumbSticks.Left.X > THUMBSTICK_THRESHHOLD)
                {
                    velocity.X += ACCEL_SPEED_GROUND;
                    isFacingRight = true;
                }
                else
                {
                    velocity.X *= DEACCEL_FACTOR_GROUND;
                }
            }
            else
            {
                // Steering in the air uses the weaker acceleration and leaves facing unchanged.
                if (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Left) || Game1.Gps.DPad.Left == ButtonState.Pressed || Game1.Gps.ThumbSticks.Left.X < -THUMBSTICK_THRESHHOLD)
                {
                    velocity.X -= ACCEL_SPEED_AIR;
                }
                else if (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Right) || Game1.Gps.DPad.Right == ButtonState.Pressed || Game1.Gps.ThumbSticks.Left.X > THUMBSTICK_THRESHHOLD)
                {
                    velocity.X += ACCEL_SPEED_AIR;
                }
                else
                {
                    velocity.X *= DEACCEL_FACTOR_AIR;
                }
            }

            // This damps instead of clamping, so speed hovers around the cap. At 6.5 while holding
            // right on the ground, 6.5 + 1.25 = 7.75 exceeds 7 and becomes about 6.59.
            if (Math.Abs(velocity.X) > MOVE_SPEED) 
            {
                velocity.X *= 0.85f;
            }

            // Compares against the previous keyboard and gamepad states (Pkbs, Pgps), so a held
            // button arms the buffer only once.
            if ((Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Jump) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Jump)) || (Game1.Gps.Buttons.A == ButtonState.Pressed && Game1.Pgps.Buttons.A != ButtonState.Pressed))
            {
                jumpInputTimer = JUMP_INPUT_WINDOW;
            }
            // Variable jump height: releasing jump while still rising faster than 2 cuts upward
            // speed by 20% per frame, e.g. -10, -8, -6.4.
            if (Game1.Kbs.IsKeyUp(Game1.CurrentData.WinKeys_Jump) && Game1.Gps.Buttons.A != ButtonState.Pressed && !onGround && velocity.Y < -2)
            {
                velocity.Y *= DEACCEL_FACTOR_GROUND;
            }

            // Buffered jump: it fires on any frame within the window on which onGround is true.
            if (jumpInputTimer > 0)
            {
                if (onGround)
                {
                    MIRIZOParticleEngine.GetInstance().MakeP_KickPuff(
                        new Vector2(Center.X - 20.0f, MaxY),
                        new Vector2(-3.0f, -1.5f)
                        );
                    MIRIZOParticleEngine.GetInstance().MakeP_KickPuff(
                        new Vector2(Center.X + 20.0f, MaxY),
                        new Vector2(2.0f, -2.0f)
                        );
                    MIRIZOParticleEngine.GetInstance().MakeP_KickPuff(
                        new Vector2(Center.X, MaxY),
                        new Vector2(1.0f, -3.5f)
                        );
                    MIRIZOAudioEngine.GetInstance().PlaySound("jump");
                    PlaySound_Jump();
                    velocity.Y = -JUMP_POWER;
                    // Zeroing before the decrement below lets the clamp bring the timer back to
                    // exactly 0, so one press gives one jump.
                    jumpInputTimer = 0;
                }
                jumpInputTimer -= elapsedTimeMilliseconds;
                if (jumpInputTimer <= 0)
                {
                    jumpInputTimer = 0;
                }
            }

            // Like the jump, these react only to a fresh press, so holding pause or restart acts
            // once.
            if ((Game1.Kbs.IsKeyDown(Keys.Escape) && Game1.Pkbs.IsKeyUp(Keys.Escape)) || Game1.Gps.Buttons.Start == ButtonState.Pressed && Game1.Pgps.Buttons.Start != ButtonState.Pressed)
            {
                Game1.Instance.CurrentState.SetMiniState(MiniGameState_Paused.GetInstance());
            }
            if ((Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Restart) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Restart)) || (Game1.Gps.Buttons.Back == ButtonState.Pressed && Game1.Pgps.Buttons.Back != ButtonState.Pressed))
            {
                resetLevel();
            }

            // Kick: spawns a Player_Kicker half the width (32) ahead of the center on the facing
            // side, moving at speed 3 that way, plus particles and sounds.
            if ((Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Kick) && Game1.Pkbs.IsKeyUp(Game1.CurrentData.WinKeys_Kick)) || (Game1.Gps.Buttons.X == ButtonState.Pressed && Game1.Pgps.Buttons.X != ButtonState.Pressed))
            {
                int kickVelocity = 3;
                if (!isFacingRight)
                {
                    kickVelocity = -3;
                }
                int initialOffset = width / 2;
                if (!isFacingRight)
                {
                    initialOffset *= -1;
                }
                MIRIZOEntityEngine.MakeGenericEntity<Player_Kicker>(Game1.Player.Center + new Vector2(initialOffset, 0.0f), new Vector2(kickVelocity, 0.0f));
                // Unit vector along the offset times 2, so the kick particle drifts outward on the
                // facing side.
                Vector2 kickParticleVelocity = MIRIZOUtility.SafeNormalize(new Vector2(initialOffset, 0.0f)) * 2;
                MIRIZOParticleEngine.GetInstance().MakeP_Kick(center + velocity + new Vector2(initialOffset, 0.0f), kickParticleVelocity);
                // Holds the kick feet frame for 250 ms in the animation section below.
                kickAnimTimer = FEET_KICK_TIME;

                // Three puffs 8 past the leading edge and 16 below center, spread by their
                // differing velocities.
                if (IsFacingRight)
                {
                    MIRIZOParticleEngine.GetInstance().MakeP_KickPuff(
                        new Vector2(MaxX + 8, Center.Y + 16.0f),
                        new Vector2(3.0f, -1.0f) * 1.5f
                        );
                    MIRIZOParticleEngine.GetInstance().MakeP_KickPuff(
                        new Vector2(MaxX + 8, Center.Y + 16.0f),
                        new Vector2(4.0f, -1.25f) * 1.5f
                        );
                    MIRIZOParticleEngine.GetInstance().MakeP_KickPuff(
                        new Vector2(MaxX + 8, Center.Y + 16.0f),
                        new Vector2(2.5f, -1.5f) * 1.5f
                        );
                }
                else
                {
                    MIRIZOParticleEngine.GetInstance().MakeP_KickPuff(
                        new Vector2(MinX - 8, Center.Y + 16.0f),
                        new Vector2(-3.0f, -1.0f) * 1.5f
                        );
                    MIRIZOParticleEngine.GetInstance().MakeP_KickPuff(
                        new Vector2(MinX - 8, Center.Y + 16.0f),
                        new Vector2(-4.0f, -1.25f) * 1.5f
                        );
                    MIRIZOParticleEngine.GetInstance().MakeP_KickPuff(
                        new Vector2(MinX - 8, Center.Y + 16.0f),
                        new Vector2(-2.5f, -1.5f) * 1.5f
                        );
                }
                MIRIZOAudioEngine.GetInstance().PlaySound("kick");
                playSound_Kick();
            }

            #endregion input handling

            previousVelocity = velocity;

            base.Update(elapsedTimeMilliseconds);

            // Walking puffs fire only above speed 5 on the ground, at random gaps of 25 to 399 ms,
            // from the trailing bottom corner.
            if (onGround)
            {
                if (Math.Abs(velocity.X) > 5)
                {
                    walkPuffTimer -= elapsedTimeMilliseconds;
                    if (walkPuffTimer <= 0)
                    {
                        MIRIZOAudioEngine.GetInstance().PlaySound("bubble");
                        
                        walkPuffTimer = Game1.RandomNumber.Next(WALK_PUFF_TIME_MIN, WALK_PUFF_TIME_MAX);
                        if (IsFacingRight)
                        {
                            MIRIZOParticleEngine.GetInstance().MakeP_WalkPuff(
                                new Vector2(MinX, MaxY),
                                new Vector2(-0.5f, -0.25f)
                                );
                        }
                        else
                        {
                            MIRIZOParticleEngine.GetInstance().MakeP_WalkPuff(
                                new Vector2(MaxX, MaxY),
                                new Vector2(0.5f, -0.25f)
                                );
                        }
                    }
                }
                else
                {
                    // Zeroing makes the next puff fire on the first fast frame.
                    walkPuffTimer = 0;
                }
            }

            // debugColor flags falls past terminal speed: yellow above 23.5, the default blue
            // otherwise.
            if (velocity.Y > TERMINAL_VELOCITY)
            {
                debugColor = new Color(255, 255, 64);

                // fallYellTimer only reaches 0 after 250 ms on the ground (see the end of Update),
                // which limits the yell to once per fall.
                if (fallYellTimer <= 0)
                {
                    playSound_Fall();
                    fallYellTimer = 250;
                }
            }
            else
            {
                debugColor = new Color(64, 64, 255);
            }

            // Being squished counts as death type 0.
            if (IsSquished)
            {
                Die(0);
            }

            // Falling faster than 8 tips the player 2.5° per frame toward the facing side. Beyond
            // 18.5 the tilt snaps to ±80° so the player lands face first, and in all other cases
            // it stays upright.
            if (!onGround && velocity.Y > 8)
            {
                if (isFacingRight)
                {
                    drawRotation_Degrees += 2.5f;
                }
                else
                {
                    drawRotation_Degrees -= 2.5f;
                }
                if (velocity.Y > TERMINAL_VELOCITY - 5f)
                {
                    // make sure the player is oriented so that it falls flat on its face.
                    if (isFacingRight)
                    {
                        drawRotation_Degrees = 80f;
                    }
                    else
                    {
                        drawRotation_Degrees = -80f;
                    }
                }
            }
            else
            {
                drawRotation_Degrees = 0.0f;
            }

            // Walking above speed 2 cycles feet frames 0 to 3 every 50 ms; standing shows frame 0.
            if (onGround)
            {
                if (Math.Abs(velocity.X) > 2)
                {
                    feetAnimTimer += elapsedTimeMilliseconds;
                    if (feetAnimTimer >= 1000 / FEET_FPS)
                    {
                        feetX++;
                        if (feetX > 3)
                        {
                            feetX = 0;
                        }
                        feetAnimTimer = 0;
                    }
                }
                else
                {
                    feetX = 0;
                }
            }
            else
            {
                // In the air: frame 1 while rising or slow (below 2), frame 3 while falling faster
                // than 2, frame 0 at exactly 2.
                if (velocity.Y < 2)
                {
                    feetX = 1;
                }
                else if (velocity.Y > 2)
                {
                    feetX = 3;
                }
                else
                {
                    feetX = 0;
                }
            }

            // A kick overrides the feet frame with 3 for its duration, including the frame on
            // which the timer reaches 0.
            if (kickAnimTimer > 0)
            {
                kickAnimTimer -= elapsedTimeMilliseconds;
                if (kickAnimTimer <= 0)
                {
                    kickAnimTimer = 0;
                }
                feetX = 3;
            }

            // Underwater bubbles: the first gap is more than 1000 / 10 = 100 ms, and later gaps
            // use integer division: more than 500, 333, 250 or 200 ms.
            if (inWater)
            {
                bubbleTimer += elapsedTimeMilliseconds;
                if (bubbleTimer > (1000 / BUBBLES_PER_SEC))
                {
                    MIRIZOParticleEngine.GetInstance().MakeP_Bubble(center);
                    bubbleTimer = 0;
                    BUBBLES_PER_SEC = Game1.RandomNumber.Next(2, 6);
                }
            }
            // Fires both on entering and on leaving water.
            if (previousInWater != inWater)
            {
                MIRIZOParticleEngine.GetInstance().MakeP_Splash(center);
                MIRIZOAudioEngine.GetInstance().PlaySound("splash");
            }
            previousInWater = inWater;

            // Recharges the fall yell: after 250 ms on the ground the timer sits at 0, and the
            // next fall past terminal speed yells.
            if (onGround)
            {
                fallYellTimer -= elapsedTimeMilliseconds;
                if (fallYellTimer <= 0)
                {
                    fallYellTimer = 0;
                }
            }
        }

        /// <summary>
        /// Mirrors every sprite layer when facing left.
        /// </summary>
        SpriteEffects spriteEffects
        {
            get 
            {
                if (isFacingRight)
                {
                    return SpriteEffects.None;
                }
                else 
                {
                    return SpriteEffects.FlipHorizontally;
                }
            }
        }

        

        float drawRotation_Radians { get { return MathHelper.ToRadians(drawRotation_Degrees); } }

        /// <summary>
        /// Body bob per feet frame: 0, 4, 8 and 6 down for frames 0 to 3; the last branch also
        /// covers any value above 2.
        /// </summary>
        Vector2 drawPosition_Body
        {
            get
            {
                Vector2 result = Center;
                if (feetX == 0)
                {
                    result.Y += 0;
                }
                else if (feetX == 1)
                {
                    result.Y += 4;
                }
                else if (feetX == 2)
                {
                    result.Y += 8;
                }
                else
                {
                    result.Y += 6;
                }

                return result;
            }
        }

        /// <summary>
        /// Eye offset from the bobbed body, mirrored on X when facing left, then rotated with the
        /// body so the face follows the tilt. For example, facing left at 0° the eyes sit at (-19,
        /// -11).
        /// </summary>
        Vector2 drawPosition_Eyes
        {
            get
            {
                Vector2 positionOffset = new Vector2(19, -11);
                if (!isFacingRight)
                {
                    positionOffset.X *= -1.0f;
                }
                positionOffset = Vector2.Transform(positionOffset, Matrix.CreateRotationZ(drawRotation_Radians));

                return drawPosition_Body + positionOffset;
            }
        }

        /// <summary>
        /// Same mirror-then-rotate scheme as the eyes, with offset (18, 7).
        /// </summary>
        Vector2 drawPosition_Mouth
        {
            get
            {
                Vector2 positionOffset = new Vector2(18, 7);
                if (!isFacingRight)
                {
                    positionOffset.X *= -1.0f;
                }
                positionOffset = Vector2.Transform(positionOffset, Matrix.CreateRotationZ(drawRotation_Radians));

                return drawPosition_Body + positionOffset;
            }
        }

        /// <summary>
        /// Unlike the eyes and mouth, the feet anchor to the unbobbed Center, so the body shifts
        /// against the feet as frames change.
        /// </summary>
        Vector2 drawPosition_Feet
        {
            get
            {
                Vector2 positionOffset = new Vector2(-3, 19);
                if (!isFacingRight)
                {
                    positionOffset.X *= -1.0f;
                }
                positionOffset = Vector2.Transform(positionOffset, Matrix.CreateRotationZ(drawRotation_Radians));

                return Center + positionOffset;
            }
        }

        /// <summary>
        /// Draws four layers in order, each later one over the earlier: body, eyes, mouth, feet.
        /// Each cuts a cell from texture_player by column index and rotates about the cell center.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (GameState_Playing.GetInstance().TotalDeaths >= 100)
            {
                return;
            }


            // Body cells are 128 x 128 along the top row, one per bodyX.
            spriteBatch.Draw(texture_player, drawPosition_Body,
                new Rectangle(bodyX * 128, 0, 128, 128),
                Color.White, drawRotation_Radians,
                new Vector2(64.0f, 64.0f),
                1.0f,
                spriteEffects, 0);
            // Open eyes use the eyeX, eyeY cell; during a blink the fixed column 5 in the first
            // eye row is drawn.
            if (blinkTimer > 0)
            {
                spriteBatch.Draw(texture_player, drawPosition_Eyes,
                new Rectangle(192 + eyeX * 80, 128 + eyeY * 32, 80, 32),
                Color.White, drawRotation_Radians,
                new Vector2(40.0f, 16.0f),
                1.0f,
                spriteEffects, 0);
            }
            else
            {
                spriteBatch.Draw(texture_player, drawPosition_Eyes,
                    new Rectangle(192 + 5 * 80, 128 + 0 * 32, 80, 32),
                    Color.White, drawRotation_Radians,
                    new Vector2(40.0f, 16.0f),
                    1.0f,
                    spriteEffects, 0);
            }
            spriteBatch.Draw(texture_player, drawPosition_Mouth,
                new Rectangle(128 + mouthX * 48, 192, 48, 32),
                Color.White, drawRotation_Radians,
                new Vector2(24.0f, 16.0f),
                1.0f,
                spriteEffects, 0);
            // Feet cells are 128 x 48 from y 224, one per feetX frame, tinted to match the body.
            spriteBatch.Draw(texture_player, drawPosition_Feet,
                new Rectangle(feetX * 128, 224, 128, 48),
                feetDrawColor, drawRotation_Radians,
                new Vector2(64.0f, 24.0f),
                1.0f,
                spriteEffects, 0);
        }

        /// <summary>
        /// Restart: clears this level's death count and repopulates the level.
        /// </summary>
        private void resetLevel()
        {
            GameState_Playing.GetInstance().DeathsThisLevel = 0;
            Game1.CurrentLevel.PopulateLevel();
        }

        /// <summary>
        /// Leaves a corpse one step back along the velocity (Center - Velocity) that carries the
        /// current body, facing and tilt. It then stops the player and sets justDied so the next
        /// Update respawns. Looks are randomized only at respawn, so the corpse keeps the old body.
        /// </summary>
        public void Die(int deathType /* 0 = pit and spikes, 1 = burning */) 
        {
            // Keeps several hazards that call Die before the respawn from counting as several
            // deaths.
            if (!justDied)
            {
                GameState_Playing.GetInstance().DeathsThisLevel += 1;
            }
            Player_Corpse corpse = MIRIZOEntityEngine.MakeGenericEntity<Player_Corpse>(Center - Velocity, Velocity);
            corpse.AssignInfo(bodyX, isFacingRight, drawRotation_Degrees);
            velocity = Vector2.Zero;
            justDied = true;
            if (deathType == 0)
            {
                MIRIZOParticleEngine.GetInstance().MakeP_BloodSplat(center);
            }
            else 
            {
                MIRIZOParticleEngine.GetInstance().MakeP_Explosion(center);
                corpse.ForceBurned();
            }

            // The die sound is skipped when the fall speed before movement had reached terminal
            // velocity.
            if (previousVelocity.Y < TERMINAL_VELOCITY)
            {
                playSound_Die();
            }
        }

        /// <summary>
        /// Shared hazard check for all four tile sides: tile 6 uses death type 1, and tiles 7 and 8
        /// use type 0, with extra sounds for 7. Every other tile does nothing here.
        /// </summary>
        private void genericTileCollision(int tileNumber)
        {
            switch (tileNumber)
            {
                default:
                    return;
                case 6:
                    Die(1);
                    break;
                case 7:
                    MIRIZOAudioEngine.GetInstance().PlaySound("slice");
                    MIRIZOAudioEngine.GetInstance().PlaySound("impact");
                    Die(0);
                    break;
                case 8:
                    Die(0);
                    break;
            }
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            genericTileCollision(tileNumber);
            base.onTileCollision_Ceiling(adjVector, tileNumber, tileX, tileY);
        }

        /// <summary>
        /// Hazard check first, then landing: on tile 1 a landing past terminal speed kills and one
        /// above 4 plays a landing sound; tile 4 bounces.
        /// </summary>
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            genericTileCollision(tileNumber);
            if (tileNumber == 1)
            {
                if (velocity.Y > TERMINAL_VELOCITY)
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound("impact");
                    Die(0);
                }
                else if (velocity.Y > 4.0f)
                {
                    MIRIZOAudioEngine.GetInstance().PlaySound("land");
                }

            }
            if (tileNumber == 4)
            {
                // Bounces only when pushed upward out of the tile and falling faster than 8:
                // velocity reverses at 70%, e.g. 12 becomes -8.4. This runs before the base
                // handler.
                if (adjVector.Y < 0 && velocity.Y > 8)
                {
                    velocity.Y *= -0.7f;
                    MIRIZOAudioEngine.GetInstance().PlaySound("boing");
                    for (int i = 0; i < 4; i++)
                    {
                        MIRIZOParticleEngine.GetInstance().MakeP_LittlePuff(center);
                    }
                }
            }
            base.onTileCollision_Floor(adjVector, tileNumber, tileX, tileY);
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            genericTileCollision(tileNumber);
            base.onTileCollision_LeftSide(adjVector, tileNumber, tileX, tileY);
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            genericTileCollision(tileNumber);
            base.onTileCollision_RightSide(adjVector, tileNumber, tileX, tileY);
        }

        /// <summary>
        /// Contact handling by type. Kickers, pullers, fans, bullets and both kinds of button
        /// return early and skip base.onCollision; pushables and crumbly blocks fall through to the
        /// landing checks and the base call.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector)
        {

            if (other is Player_Kicker)
            {
                return;
            }

            if (other is Player_Puller)
            {
                return;
            }

            if (other is PushableEntity)
            {
                // An electrified corpse kills on contact; otherwise side contact while moving
                // pushes the object by the horizontal velocity.
                if (other is Player_Corpse && 
                    ((Player_Corpse)other).State == Player_Corpse.CorpseState.Electrified)
                {
                    Die(0);
                }
                else if (adjVector.X != 0 && Velocity.X != 0)
                {
                    ((PushableEntity)other).Push(Velocity.X);
                }
            }

            if (other is CrumblyBlock) {
                // Activates only when landing on top, i.e. pushed up while falling.
                if (adjVector.Y < 0 && velocity.Y > 0)
                {
                    ((CrumblyBlock)other).Activate();
                }
            }

            if (other is FanZone) 
            {
                // Inactive fans do nothing, and the return below skips base handling either way.
                if (((FanZone)other).IsActive)
                {
                    // Holding jump rides the fan: its direction adds with 75% vertical strength,
                    // and for upward fans vertical speed is held between -8 and -1. Without jump
                    // only 25% of the vertical push applies.
                    if (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Jump) || Game1.Gps.Buttons.A == ButtonState.Pressed)
                    {
                        velocity += (((FanZone)other).FanDirection * new Vector2(1.0f, 0.75f));
                        if (((FanZone)other).FanDirection.Y < 0f)
                        {
                            if (velocity.Y > -1f)
                            {
                                velocity.Y = -1f;
                            }
                            if (velocity.Y < -8f)
                            {
                                velocity.Y = -8f;
                            }
                        }
                    }
                    else 
                    {

                        velocity += ((FanZone)other).FanDirection * new Vector2(1.0f, 0.25f);
                    }
                    // Unlike normal air control, a fan lets the player turn in mid-air.
                    if (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Left) || Game1.Gps.DPad.Left == ButtonState.Pressed || Game1.Gps.ThumbSticks.Left.X < -THUMBSTICK_THRESHHOLD)
                    {
                        isFacingRight = false;
                    }
                    if (Game1.Kbs.IsKeyDown(Game1.CurrentData.WinKeys_Right) || Game1.Gps.DPad.Right == ButtonState.Pressed || Game1.Gps.ThumbSticks.Left.X > THUMBSTICK_THRESHHOLD)
                    {
                        isFacingRight = true;
                    }
                }
                return;
            }

            if (other is EnemyBullet)
            {
                Die(1);
                ((EnemyBullet)other).Die();
                return;
            }

            // Light buttons trigger only while active; heavy buttons trigger on every contact.
            if (other is Button_Light)
            {
                Button_Light button = (Button_Light)other;

                if (button.IsActive)
                {
                    button.Trigger();
                }

                return;
            }

            if (other is Button_Heavy)
            {
                Button_Heavy button = (Button_Heavy)other;

                button.Trigger();

                return;
            }
            

            // Same landing rules as the tile floor, except the landing sound needs speed above 5.
            if (adjVector.Y < 0 && velocity.Y > TERMINAL_VELOCITY)
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("impact");
                Die(0);
            } 
            else if (adjVector.Y < 0 && velocity.Y > 5.0f)
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("land");
            }

            base.onCollision(other, adjVector);

            // After base handling, a WeightPlatform sets vertical speed to 4 whenever the player
            // is on top and not rising.
            if (other is WeightPlatform)
            {
                if (adjVector.Y < 0 && velocity.Y >= 0)
                {
                    velocity.Y = 4;
                }
            }
        }
    }
}
