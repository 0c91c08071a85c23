/*
 * A floor button that stays lit only while something keeps calling Trigger. Each call refills a
 * 150 ms countdown, and Update releases the button once the countdown runs out. Pressing and
 * releasing each run actuallyTrigger, which bursts particles and flips IsActive on every object in
 * OwnedObjects, so owned objects toggle on press and toggle back on release.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    public class Button_Heavy : TriggerableObject
    {
        private const int ACTIVE_GRACE_TIME = 150;

        /// <summary>
        /// Each object here is flipped on press and flipped again on release, so it ends a full
        /// press in its starting state.
        /// </summary>
        public List<TriggerableObject> OwnedObjects = new List<TriggerableObject>();

        int activeTimer;
        public Button_Heavy()
        {
            collidesWithEntities = false;
            collidesWithTiles = false;
            width = 64;
            height = 64;
            weight = 0;
        }

        public override void Initialize()
        {
            activeTimer = 0;
            base.Initialize();
        }

        public void Trigger()
        {
            activeTimer = ACTIVE_GRACE_TIME;
            // Only the first Trigger of a press plays the sound and toggles owned objects; later
            // calls while lit just refill the timer.
            if (!IsActive)
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("button_ok");
                actuallyTrigger();
            }
            IsActive = true;
        }

        private void actuallyTrigger()
        {
            int COUNT = 5;

            Vector2 dir = new Vector2(0.0f, -1.0f);
            int randomDirectionOffset = Game1.RandomNumber.Next(0, 360);
            for (int i = 0; i < COUNT; i++)
            {
                // Five unit vectors spaced 360 / 5 = 72 degrees apart around straight up, all
                // turned by the same random offset.
                dir = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(360 / COUNT) * i + randomDirectionOffset));
                MIRIZOParticleEngine.GetInstance().MakeP_ButtonFeedback(center, dir * 1.5f);
            }

            foreach (TriggerableObject obj in OwnedObjects)
            {
                obj.IsActive = !obj.IsActive;
            }
        }

        public override void Update(int elapsedTimeMilliseconds)
        {
            if (activeTimer > 0)
            {
                IsActive = true;
                activeTimer -= elapsedTimeMilliseconds;
                // The countdown crossing zero is the release, so owned objects flip back here.
                // With 16 ms frames, 150 ms runs out on the tenth update after the last Trigger.
                if (activeTimer <= 0)
                {
                    actuallyTrigger();
                    IsActive = false;
                    MIRIZOAudioEngine.GetInstance().PlaySound("button_no");
                }
            }
            else
            {
                IsActive = false;
            }
            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Both states share a 4-pixel gray border; the inner square is red when released and
            // green when pressed.
            if (!IsActive)
            {
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX, (int)MinY, Width, Height), new Color(192, 192, 192));
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX+4, (int)MinY + 4, Width - 8, Height - 8), new Color(194, 23, 15));
            }
            else
            {
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX, (int)MinY, Width, Height), new Color(192, 192, 192));
                spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX + 4, (int)MinY + 4, Width - 8, Height - 8), new Color(15, 194, 23));
            }
        }
    }
}
