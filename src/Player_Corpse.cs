/*
 * Simulates and draws a player's corpse as a pushable physics body that reacts to hazard tiles,
 * water, fans, buttons, bullets and other entities. AssignInfo copies the body sprite, facing,
 * feet tint and starting tilt, and Initialize resets the corpse to the normal, unburned state. The
 * collision handlers set a short-lived state (normal, impaled, electrified) and a burned tint.
 * Update reads that state to pick weight and damping, then resets it to Normal before the base
 * physics step, so a hazard state lasts only while contact keeps setting it. Draw builds the
 * corpse from four pieces of one sprite sheet, all turned by the tilt that Update builds up from
 * horizontal speed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;

namespace DorroRix
{
    public class Player_Corpse : PushableEntity
    {
        public enum CorpseState {  Normal , Impaled , Electrified  };

        Texture2D texture_player;
        /// <summary>
        /// Column of the body sprite on the sheet; Draw reads the body at source X bodyX * 128, and
        /// AssignInfo uses it to pick the feet tint.
        /// </summary>
        int bodyX;
        /// <summary>
        /// Holds the water flag from before the base physics step, so Update can tell that the
        /// corpse entered or left water during this step.
        /// </summary>
        bool previousInWater;
        /// <summary>
        /// Set by the tile collision handlers and read by Update, Push and the State property;
        /// Update puts it back to Normal every step.
        /// </summary>
        CorpseState state;

        public Player_Corpse()
        {
            width = 64;
            height = 64;

            texture_player = Game1.Instance.Content.Load<Texture2D>("Sprites/Player/playerSprites");
        }

        /// <summary>
        /// Builds up without limit and is never wrapped to 0–360; MathHelper.ToRadians accepts any
        /// value, so this has no visible effect.
        /// </summary>
        float drawRotation_Degrees;
        bool isFacingRight = true;

        /// <summary>
        /// Tints only the feet, and only while the corpse is unburned.
        /// </summary>
        Color feetDrawColor = Color.White;
        /// <summary>
        /// Also works as the burned flag: White means unburned and (16,16,16) means burned, which
        /// the bullet and fire-tile checks compare against.
        /// </summary>
        Color drawColor = Color.White;

        public void AssignInfo(int bodyX, bool isFacingRight, float drawRotation_Degrees)
        {
            this.bodyX = bodyX;
            this.isFacingRight = isFacingRight;
            this.drawRotation_Degrees = drawRotation_Degrees;

            // Any bodyX outside 0–5 takes the last tint. For example, bodyX 3 picks (134,134,95),
            // and Draw then takes the body from source X 384.
            if (bodyX == 0)
                feetDrawColor = new Color(152, 122, 96);

            else if (bodyX == 1)
                feetDrawColor = new Color(255, 165, 165);

            else if (bodyX == 2)
                feetDrawColor = new Color(243, 160, 92);

            else if (bodyX == 3)
                feetDrawColor = new Color(134, 134, 95);

            else if (bodyX == 4)
                feetDrawColor = new Color(239, 196, 128);

            else if (bodyX == 5)
                feetDrawColor = new Color(190, 138, 92);

            else
                feetDrawColor = new Color(190, 204, 94);
        }

        /// <summary>
        /// Clears any hazard state and the burned tint so a reused corpse starts fresh; it runs
        /// before the base reset.
        /// </summary>
        public override void Initialize()
        {
            state = CorpseState.Normal;
            drawColor = Color.White;

            base.Initialize();
        }

        public CorpseState State
        {
            get { return state; }
        }

        /// <summary>
        /// The weight and damping are chosen from the state left by the collisions since the last
        /// reset; then the state is cleared before the base step, so any state set during or after
        /// that step is what the rotation check below sees.
        /// </summary>
        public override void Update(int elapsedTimeMilliseconds)
        {
            if (State != CorpseState.Normal)
            {
                // Hazard contact removes the corpse's weight. Impaled then scales its velocity by
                // 0.25 each update, so it nearly stops within a few frames, while Electrified
                // freezes it at once.
                weight = 0;

                if(State == CorpseState.Impaled)
                {
                    velocity *= 0.25f;
                }
                else if(State == CorpseState.Electrified)
                    velocity = Vector2.Zero;
                
                // Clearing the kick flag here means the platform friction in onCollision applies
                // again once the corpse is held by a hazard.
                hasBeenKicked = false;
            }
            else
            {
                // A negative weight in water is the only difference from land; how its sign is
                // used is left to the base class.
                weight = 1.25f;

                if (inWater)
                    weight = -0.75f;
            }


            state = CorpseState.Normal;

            // Must be read before base.Update changes inWater, or the checks for entering and
            // leaving water below could never be true.
            previousInWater = inWater;

            base.Update(elapsedTimeMilliseconds);

            if (previousInWater && !inWater)
            {
                // Leaving the water halves the vertical speed.
                velocity.Y *= 0.5f;
            }

            // A splash effect and sound play only when crossing the water surface at a vertical
            // speed above 4 in either direction, so slow drifts across it stay silent.
            if (previousInWater != inWater && Math.Abs(velocity.Y) > 4)
            {
                MIRIZOParticleEngine.GetInstance().MakeP_Splash(center);
                MIRIZOAudioEngine.GetInstance().PlaySound("splash");
            }

            // Tilt per update depends on horizontal speed: above 6 it turns by 5.5 degrees, above
            // 1 by 2 degrees, both in the direction of travel. For example, velocity.X of -7 gives
            // -5.5 per update. When slower and airborne, it turns 1 degree against the facing.
            if (State != CorpseState.Impaled)
            {
                if (Math.Abs(velocity.X) > 1)
                {
                    if (Math.Abs(velocity.X) > 6)
                    {
                        if (velocity.X > 0)
                            drawRotation_Degrees += 5.5f;
                        else
                            drawRotation_Degrees -= 5.5f;
                    }
                    else
                    {
                        if (velocity.X > 0)
                            drawRotation_Degrees += 2;
                        else
                            drawRotation_Degrees -= 2;
                    }
                }
                else
                {
                    if (!onGround)
                    {
                        if (isFacingRight)
                            drawRotation_Degrees -= 1;
                        else
                            drawRotation_Degrees += 1;
                    }
                }
            }
        }

        SpriteEffects spriteEffects
        {
            get
            {
                if (isFacingRight)
                    return SpriteEffects.None;
                else
                    return SpriteEffects.FlipHorizontally;
            }
        }

        float drawRotation_Radians
        {
            get { return MathHelper.ToRadians(drawRotation_Degrees); }
        }

        Vector2 drawPosition_Body
        {
            get { return Center; }
        }

        /// <summary>
        /// Each part offset is given for a right-facing corpse, mirrored in X when facing left,
        /// rotated by the current tilt, and then added to the centre. For example, facing left at 0
        /// degrees the eyes sit at Center + (-19, -11).
        /// </summary>
        Vector2 drawPosition_Eyes
        {
            get
            {
                Vector2 offset = new Vector2(19, -11);

                if (!isFacingRight)
                    offset.X *= -1;

                offset = Vector2.Transform(offset, Matrix.CreateRotationZ(drawRotation_Radians));

                return drawPosition_Body + offset;
            }
        }

        Vector2 drawPosition_Mouth
        {
            get
            {
                Vector2 offset = new Vector2(18, 7);

                if (!isFacingRight)
                    offset.X *= -1;

                offset = Vector2.Transform(offset, Matrix.CreateRotationZ(drawRotation_Radians));

                return drawPosition_Body + offset;
            }
        }

        Vector2 drawPosition_Feet
        {
            get
            {
                Vector2 offset = new Vector2(-3, 19);

                if (!isFacingRight)
                    offset.X *= -1;

                offset = Vector2.Transform(offset, Matrix.CreateRotationZ(drawRotation_Radians));

                return Center + offset;
            }
        }


        /// <summary>
        /// Every piece uses half its source rectangle as its origin, so all four turn about their
        /// own centres by the same angle and stay together. The pieces are drawn body first, then
        /// eyes, then mouth, then feet.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture_player, drawPosition_Body, new Rectangle(bodyX * 128, 0, 128, 128), drawColor, drawRotation_Radians, new Vector2(64, 64), 1f, spriteEffects, 0f);

            //Eyes
            spriteBatch.Draw(texture_player, drawPosition_Eyes, new Rectangle(192, 128, 80, 32), drawColor, drawRotation_Radians, new Vector2(40, 16), 1.0f, spriteEffects, 0);

            //Mouth
            spriteBatch.Draw(texture_player, drawPosition_Mouth, new Rectangle(464, 192, 48, 32), drawColor, drawRotation_Radians, new Vector2(24, 16), 1f, spriteEffects, 0);

            // Once burned, the feet take the dark body colour instead of their own tint.
            if (drawColor == Color.White)
                spriteBatch.Draw(texture_player, drawPosition_Feet, new Rectangle(128, 224, 128, 48), feetDrawColor, drawRotation_Radians, new Vector2(64, 24), 1f, spriteEffects, 0f);
            else
                spriteBatch.Draw(texture_player, drawPosition_Feet, new Rectangle(128, 224, 128, 48), drawColor, drawRotation_Radians, new Vector2(64, 24), 1f, spriteEffects, 0f);
        }

        /// <summary>
        /// Any state other than Normal blocks pushing by setting the push amount to zero, although
        /// the base push still runs.
        /// </summary>
        public override void Push(float pushAmount)
        {
            if (State != CorpseState.Normal)
            {
                pushAmount = 0;
            }

            base.Push(pushAmount);
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // Contact with the kicker returns early, so it is skipped without the base collision
            // response.
            if (other is Player_Kicker)
               return;

            if (other is EnemyBullet)
            {
                // The dark colour check makes the explosion happen only on the first hit. Later
                // bullets pass through to the rest of the checks below, since this branch does not
                // return.
                if (drawColor != new Color(16, 16, 16))
                {
                    MIRIZOParticleEngine.GetInstance().MakeP_Explosion(center);
                    ForceBurned();
                }
            }

            if (other is WeightPlatform)
            {
                // Only vertical contact counts. A positive adjVector.Y passes false and a negative
                // one passes true. Friction of 0.8 on horizontal speed applies unless the corpse
                // was kicked.
                if (adjVector.Y != 0)
                {
                    bool affectDirection = true;

                    if (adjVector.Y > 0)
                        affectDirection = false;

                    ((WeightPlatform)other).IsAffected(affectDirection);

                    if (!hasBeenKicked)
                        velocity.X *= 0.8f;
                }
            }

            if (other is FanZone)
            { 
                if(((FanZone)other).IsActive)
               { 
                   FanZone fan = (FanZone)other;
                   
                   // Each update in an active fan adds 0.75 times the fan's vertical direction. An
                   // upward fan also damps falling speed by 0.85 and caps rising speed at 8.
                   velocity.Y += ((FanZone)other).FanDirection.Y * 0.75f;

                   if(fan.FanDirection.Y < 0)
                   {
                       if(velocity.Y > 0)
                           velocity.Y *= 0.85f;

                       if(velocity.Y < -8)
                           velocity.Y = -8;
                   }

                   if(fan.FanDirection.X != 0)
                   {
                       //Diminishing Returns
                       if(Math.Abs(velocity.X) < 4)
                       {
                           velocity.X += fan.FanDirection.X;

                           if(velocity.X <= -4)
                               velocity.X = -3.75f;

                           if(velocity.X >= 4)
                               velocity.X = 3.75f;
                       }

                       //No Diminishing Returns
                       else
                           velocity.X += fan.FanDirection.X;
                   }
               }

                // Fans return before the base response, so the corpse moves through them without
                // being blocked.
                return;
            }

            if(other is Button_Light)
            {
                Button_Light button = (Button_Light)other;

                // A light button is triggered only while it is active, but a heavy button is
                // triggered on every contact. Both return before the base response.
                if (button.IsActive)
                    button.Trigger();

                return;
            }

            if (other is Button_Heavy)
            {
                Button_Heavy button = (Button_Heavy)other;

                button.Trigger();

                return;
            }

            // A corpse falling faster than 24 kills a player it lands on, and the base collision
            // still runs afterwards.
            if (other is Player && velocity.Y > 24)
            {
                ((Player)other).Die(0);
            }
           

            base.onCollision(other, adjVector);
        }

        /// <summary>
        /// Burns the corpse with sound but no explosion. Unlike the bullet and fire-tile paths, it
        /// does not check whether the corpse is already burned.
        /// </summary>
        public void ForceBurned()
        {
            MIRIZOAudioEngine.GetInstance().PlaySound("fire");
            drawColor = new Color(16, 16, 16);
        }

        /// <summary>
        /// The four tile handlers below share the same rules on each side. Tiles 2 and 3 return
        /// before the base handler, so this class does no resolution for them. Tile 6 burns the
        /// corpse once, with an explosion, and then resolves normally. Tile 7 impales it and
        /// returns without resolving. Tile 8 electrifies it and then resolves.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            //PlatformLeft
            //PlatformMiddle
            if (tileNumber == 2 || tileNumber == 3)
                return;

            if(tileNumber == 6)
            {
                state = CorpseState.Normal;
                if(drawColor == Color.White)
                {
                    MIRIZOParticleEngine.GetInstance().MakeP_Explosion(this.center);
                    MIRIZOAudioEngine.GetInstance().PlaySound("fire");
                    drawColor = new Color(16, 16, 16);
                }
            }
            else if(tileNumber == 7)
            {
                state = CorpseState.Impaled;

                // Foreground values 11–14 are raised by 70 to 81–84 in the grid, which is indexed
                // row first. The new values fall outside the range, so touching the same tile
                // again changes nothing.
                if (Game1.CurrentLevel.Grid_FG[tileY, tileX] >= 11 && Game1.CurrentLevel.Grid_FG[tileY, tileX] <= 14)
                    Game1.CurrentLevel.Grid_FG[tileY, tileX] += 70;

                return;
            }
            else if(tileNumber == 8)
                state = CorpseState.Electrified;

            base.onTileCollision_Ceiling(adjVector, tileNumber, tileX, tileY);

        }

        /// <summary>
        /// Same rules as the ceiling handler, applied to floor contact.
        /// </summary>
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            //PlatformLeft
            //PlatformMiddle
            if (tileNumber == 2 || tileNumber == 3)
                return;

            if (tileNumber == 6)
            {
                state = CorpseState.Normal;
                if (drawColor == Color.White)
                {
                    MIRIZOParticleEngine.GetInstance().MakeP_Explosion(this.center);
                    MIRIZOAudioEngine.GetInstance().PlaySound("fire");
                    drawColor = new Color(16, 16, 16);
                }
            }
            else if(tileNumber == 7)
            {
                state = CorpseState.Impaled;

                // Same grid change as on the ceiling. For example, 12 becomes 82 and stays there.
                if (Game1.CurrentLevel.Grid_FG[tileY, tileX] >= 11 && Game1.CurrentLevel.Grid_FG[tileY, tileX] <= 14)
                    Game1.CurrentLevel.Grid_FG[tileY, tileX] += 70;

                return;
            }
            else if(tileNumber == 8)
                state = CorpseState.Electrified;

            base.onTileCollision_Floor(adjVector, tileNumber, tileX, tileY);
        }

        /// <summary>
        /// Same rules as the ceiling handler, applied to left-side contact.
        /// </summary>
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            //PlatformLeft
            //PlatformMiddle
            if (tileNumber == 2 || tileNumber == 3)
                return;

            if (tileNumber == 6)
            {
                state = CorpseState.Normal;
                if (drawColor == Color.White)
                {
                    MIRIZOParticleEngine.GetInstance().MakeP_Explosion(this.center);
                    MIRIZOAudioEngine.GetInstance().PlaySound("fire");
                    drawColor = new Color(16, 16, 16);
                }
            }
            else if(tileNumber == 7)
            {
                state = CorpseState.Impaled;

                if (Game1.CurrentLevel.Grid_FG[tileY, tileX] >= 11 && Game1.CurrentLevel.Grid_FG[tileY, tileX] <= 14)
                    Game1.CurrentLevel.Grid_FG[tileY, tileX] += 70;

                return;
            }
            else if(tileNumber == 8)
                state = CorpseState.Electrified;

            base.onTileCollision_LeftSide(adjVector, tileNumber, tileX, tileY);
        }

        /// <summary>
        /// Same rules as the ceiling handler, applied to right-side contact.
        /// </summary>
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            //PlatformLeft
            //PlatformMiddle
            if (tileNumber == 2 || tileNumber == 3)
                return;

            if (tileNumber == 6)
            {
                state = CorpseState.Normal;
                if (drawColor == Color.White)
                {
                    MIRIZOParticleEngine.GetInstance().MakeP_Explosion(this.center);
                    MIRIZOAudioEngine.GetInstance().PlaySound("fire");
                    drawColor = new Color(16, 16, 16);
                }
            }
            else if(tileNumber == 7)
            {
                state = CorpseState.Impaled;

                if (Game1.CurrentLevel.Grid_FG[tileY, tileX] >= 11 && Game1.CurrentLevel.Grid_FG[tileY, tileX] <= 14)
                    Game1.CurrentLevel.Grid_FG[tileY, tileX] += 70;

                return;
            }
            else if(tileNumber == 8)
                state = CorpseState.Electrified;

            base.onTileCollision_RightSide(adjVector, tileNumber, tileX, tileY);
        }

    }
}
