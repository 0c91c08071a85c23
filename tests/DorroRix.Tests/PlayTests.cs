/*
 * Checks in-level behaviour frame by frame through the shared fixture: kicking corpses, dying and
 * respawning, bullets, the HUD and camera tracking. Entities are spawned inside fixture.Run. The
 * tests then step frames with Hold before reading Game1.Player, MIRIZOEntityEngine.ActiveEntities
 * and the playing state.
 */
using System.Linq;
using DorroRix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DorroRix.Tests
{
    [Collection("Game")]
    public class PlayTests
    {
        private readonly GameFixture fixture;

        public PlayTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Spawns a motionless corpse offsetX pixels to one side of the critter's center and lets
        /// five frames pass, so callers read its start position only after those frames.
        /// </summary>
        private Player_Corpse corpseBeside(float offsetX)
        {
            Player_Corpse corpse = null;
            fixture.Run(() => corpse = MIRIZOEntityEngine.MakeGenericEntity<Player_Corpse>(Game1.Player.Center + new Vector2(offsetX, 0), Vector2.Zero));
            fixture.Hold(5);
            return corpse;
        }

        [Fact]
        public void TheKickSendsACorpseFlyingTheWayTheCritterFaces()
        {
            fixture.Resume(0);
            fixture.Go(600);
            fixture.Hold(20);
            Player_Corpse right = corpseBeside(64);
            float start = right.Center.X;
            // C is the default kick key, since ScreenTests checks that WinKeys_Kick stays Keys.C.
            // Within 20 frames the kicked corpse must travel more than 100 pixels.
            fixture.Press(Keys.C);
            fixture.Hold(20);
            Assert.True(right.Center.X > start + 100);

            // Two frames of Left turn the critter around before the mirrored check with a corpse
            // at -64.
            fixture.Hold(2, Keys.Left);
            fixture.Hold(20);
            Player_Corpse left = corpseBeside(-64);
            start = left.Center.X;
            fixture.Press(Keys.C);
            fixture.Hold(20);
            Assert.True(left.Center.X < start - 100);
        }

        [Fact]
        public void DyingLeavesACorpseWhereTheCritterWasAndANewCritterAtTheStart()
        {
            fixture.Resume(1);
            Vector2 last = Game1.Player.Center;
            // Walks right for at most 200 frames and stops at the first death. last holds the
            // center from before the step that killed, so the corpse must land within one tile of
            // it.
            for (int i = 0; i < 200 && GameState_Playing.GetInstance().TotalDeaths == 0; i++)
            {
                last = Game1.Player.Center;
                fixture.Hold(1, Keys.Right);
            }
            fixture.Hold(1);

            Assert.Equal(1, GameState_Playing.GetInstance().TotalDeaths);
            Player_Corpse corpse = MIRIZOEntityEngine.ActiveEntities.OfType<Player_Corpse>().Single();
            Assert.True((corpse.Center - last).Length() < Game1.TILE_SIZE);
            // The replacement critter must appear within 8 pixels of the level's start point.
            Assert.True((Game1.Player.Center - Game1.CurrentLevel.StartVector).Length() < 8);
        }

        [Fact]
        public void ABulletMetInTheCollisionPassKillsTheCritterInThatFrame()
        {
            fixture.Resume(0);
            EnemyBullet bullet = null;
            fixture.Run(() => bullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet>(Game1.Player.Center, Vector2.Zero));
            // The bullet is placed on the critter's center, so two frames are enough for the
            // collision to remove the bullet and kill the critter.
            fixture.Hold(2);

            Assert.False(bullet.Alive);
            Assert.Equal(1, GameState_Playing.GetInstance().TotalDeaths);
            Assert.Single(MIRIZOEntityEngine.ActiveEntities.OfType<Player_Corpse>());
        }

        [Fact]
        public void TheHudFollowsDeathsAndTime()
        {
            fixture.Resume(0);
            fixture.Hold(1);
            // 640 * 40 = 25,600 pixels, the first 40 rows of a 640-wide frame, where the HUD is
            // read. Two draws with nothing changed must match, so later differences can only come
            // from the edits.
            int hudPixels = 640 * 40;
            Color[] before = fixture.Draw().Take(hudPixels).ToArray();
            Assert.Equal(before, fixture.Draw().Take(hudPixels).ToArray());

            GameState_Playing.GetInstance().SavedDeaths += 1;
            Color[] afterDeath = fixture.Draw().Take(hudPixels).ToArray();
            Assert.NotEqual(before, afterDeath);

            GameState_Playing.GetInstance().Timer += 60000;
            Assert.NotEqual(afterDeath, fixture.Draw().Take(hudPixels).ToArray());
        }

        [Fact]
        public void TheCameraKeepsTheWalkingCritterInView()
        {
            fixture.Resume(0);
            for (int i = 0; i < 200; i++)
            {
                fixture.Hold(1, Keys.Right);
                Rectangle view = Game1.Camera.ViewArea;
                // Inflate with a negative amount shrinks every side. With padding P, the checked
                // box is ViewArea cut by P + 32 on each edge, 2P + 64 narrower overall. The
                // critter's center must stay inside it on every one of the 200 frames.
                view.Inflate(-Game1.Camera.ViewArea_PaddingV - 32, -Game1.Camera.ViewArea_PaddingV - 32);
                Assert.True(view.Contains(Game1.Player.Center), "critter at " + Game1.Player.Center + " outside " + view);
            }
        }
    }
}
