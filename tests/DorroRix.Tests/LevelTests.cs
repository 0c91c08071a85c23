/*
 * Integration tests of the levels on the one shared GameFixture game. Each test resumes a level by
 * its index and then moves the critter by held keys, or places the critter and new entities
 * directly. It then runs frames and checks the level, its entities or the death count. order gives
 * the level class expected at each index, and playthroughs gives, at the same index, a key script
 * that must clear it. Tests share the game and run one at a time, so each starts by resuming its
 * own level.
 */
using System;
using System.Linq;
using DorroRix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DorroRix.Tests
{
    [Collection("Game")]
    public class LevelTests
    {
        /// <summary>
        /// Eleven entries; playthroughs must keep the same count and order, since a failed
        /// playthrough is named by order[i].
        /// </summary>
        private static readonly Type[] order = { typeof(Level_1), typeof(Level_2), typeof(Level_3), typeof(Level_4), typeof(Level_12),
            typeof(Level_9), typeof(Level_17), typeof(Level_13), typeof(Level_15), typeof(Level_5), typeof(Level_8) };

        /// <summary>
        /// Each level played from its start by keys: "G x keys" walks to x, "H n keys" holds keys for n frames.
        /// </summary>
        private static readonly string[] playthroughs =
        {
            "G 1100; H 30 Right X; H 30 Right; G 1340; H 30 Right X; H 30 Right; G 1760",
            "G 340; H 20 Right X; H 26 Right; H 30; G 340; H 20 Right X; H 20 Right; H 30; H 20 Right X; H 40 Right; G 1824",
            "G 330; H 20 Right X; H 40 Right; H 20; G 370; H 6 Right; H 150; G 775; H 1 C; H 61; G 1290; H 12 Right X; H 20 Right; H 10; H 15 Right X; H 30 Right; G 1760",
            "G 1000; H 40; G 1440; H 80; G 1495; H 22 X; H 30 Right X; G 1888",
            "G 340; H 12 Right X; H 8 Right; H 40; G 340; H 15; H 20 Right X; H 10 Right; H 30; H 20 Right X; H 30 Right; G 1888",
            "G 600; H 150; G 552; H 1 C; H 60; G 1230; H 10; H 14 Right X; H 10 Right; H 20; H 20 Right X; H 20 Right; G 1824",
            "G 288; H 20; H 20 X; H 60; G 200; H 1 C; H 90; G 288; H 20; H 20 X; H 60; G 200; H 1 C; H 90; G 288; H 20; H 20 X; H 60; G 200; H 1 C; H 150; G 870; G 1000; H 30; G 1760",
            "G 288; H 20; H 20 X; H 60; G 200; H 1 C; H 200; G 864; H 30; H 90 X; H 30 Right X; G 1824",
            "G 400; H 20 Right X; H 20 Right; H 10; G 980; H 20 Right X; H 20 Right; H 10; G 1888",
            "G 276; H 20 Right X; H 26 Right; H 30; G 276; H 20 Right X; H 20 Right; H 30; H 20 Right X; H 40 Right; G 1500; H 5; G 1888",
            "G 370; H 6 Right; H 200; G 730; H 10; H 20 Right X; H 20 Right; H 10; G 1480; H 20 Right X; H 20 Right; G 1760",
        };

        private readonly GameFixture fixture;

        public LevelTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// First throws when the level holds no T.
        /// </summary>
        private T entity<T>() where T : Entity
        {
            return MIRIZOEntityEngine.ActiveEntities.OfType<T>().First();
        }

        private T make<T>(Vector2 center) where T : Entity, new()
        {
            T made = null;
            // Runs on the game thread; Run blocks until the lambda has set made.
            fixture.Run(() => made = MIRIZOEntityEngine.MakeGenericEntity<T>(center, Vector2.Zero));
            return made;
        }

        [Fact]
        public void EveryLevelHasOneStartAndOneExitAndHandsOnToTheNext()
        {
            for (int i = 0; i < order.Length; i++)
            {
                fixture.Resume(i);
                Assert.IsType(order[i], Game1.CurrentLevel);
                Assert.Equal(i, fixture.Game.GetCurrentLevelNumber());
                // The grid must hold exactly one cell with code 2 and exactly one with code 3.
                int[] codes = Game1.CurrentLevel.Grid_Collision.Cast<int>().ToArray();
                Assert.Equal(1, codes.Count(c => c == 2));
                Assert.Equal(1, codes.Count(c => c == 3));

                // Ends the cutscene directly; the Enter press must then load the next level in
                // order. After the last level, Settle waits out the fade before the state is
                // checked.
                fixture.Run(() => Game1.CurrentLevel.CutsceneHasFinished());
                fixture.Press(Keys.Enter);
                if (i + 1 < order.Length)
                    Assert.IsType(order[i + 1], Game1.CurrentLevel);
            }
            fixture.Settle();
            Assert.IsType<GameState_YouWin>(fixture.Game.CurrentState);
        }

        [Fact]
        public void ACritterThatReachesTheExitClearsTheLevel()
        {
            fixture.Resume(0);
            // One frame at EndVector is enough for the level to count as cleared.
            Game1.Player.Center = Game1.CurrentLevel.EndVector;
            fixture.Hold(1);
            Assert.True(Game1.CurrentLevel.IsLevelClear);
        }

        [Fact]
        public void EveryLevelIsFinishedByKeysFromItsStart()
        {
            for (int i = 0; i < playthroughs.Length; i++)
            {
                fixture.Resume(i);
                foreach (string step in playthroughs[i].Split("; "))
                {
                    string[] words = step.Split(' ');
                    // Words after the count are Keys names, parsed case-sensitively: "H 30 Right
                    // X" holds Right and X for 30 frames, and "H 30" holds nothing. Go gives up
                    // after 900 frames, so an unreached x shows up as an uncleared level.
                    Keys[] keys = words.Skip(2).Select(Enum.Parse<Keys>).ToArray();
                    if (words[0] == "G")
                        fixture.Go(float.Parse(words[1]), keys);
                    else
                        fixture.Hold(int.Parse(words[1]), keys);
                }
                Assert.True(Game1.CurrentLevel.IsLevelClear, order[i].Name + " not cleared");
            }
        }

        [Fact]
        public void ASpacedTilesetDrawsTheTilesOfItsSecondRow()
        {
            fixture.Resume(0);
            Color drawn = Color.Transparent;
            fixture.Run(() =>
            {
                // two rows of two 4 px tiles, each in a 6 px cell (2 px of spacing): tile 3 is blue
                Color[] colors = { Color.Red, Color.Lime, Color.Blue, Color.White };
                Color[] texels = new Color[12 * 12];
                for (int i = 0; i < texels.Length; i++)
                    texels[i] = colors[(i / 12 / 6) * 2 + (i % 12) / 6];
                // A cell one past the camera's ViewArea top-left in 4 px tiles (not below 0), so
                // the tile lies where the camera looks.
                int x = Math.Max(0, Game1.Camera.ViewArea.Left / 4) + 1, y = Math.Max(0, Game1.Camera.ViewArea.Top / 4) + 1;
                // Just large enough to reach that cell, rows first; every other cell is 0.
                int[,] grid = new int[y + 1, x + 1];
                grid[y, x] = 3;

                GraphicsDevice device = fixture.Game.GraphicsDevice;
                using (Texture2D tileSet = new Texture2D(device, 12, 12))
                using (RenderTarget2D target = new RenderTarget2D(device, 6, 6))
                using (SpriteBatch spriteBatch = new SpriteBatch(device))
                {
                    tileSet.SetData(texels);
                    device.SetRenderTarget(target);
                    device.Clear(Color.Black);
                    // Shifts the tile's left edge x*4 to pixel 1 of the 6 px target, so it covers
                    // pixels 1 to 4. PointClamp keeps the colours unblended.
                    spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp, null, null, null, Matrix.CreateTranslation(1 - x * 4, 1 - y * 4, 0));
                    MIRIZOUtility.DrawTiles_Spaced(spriteBatch, grid, tileSet, 4, 2, Color.White);
                    spriteBatch.End();
                    device.SetRenderTarget(null);
                    Color[] pixels = new Color[6 * 6];
                    target.GetData(pixels);
                    // Pixel (2, 2), index 14, lies inside the drawn tile.
                    drawn = pixels[2 * 6 + 2];
                }
            });
            Assert.Equal(Color.Blue, drawn);
        }

        [Fact]
        public void ACorpseOnAHeavyButtonHoldsWhatItOwnsUntilKickedOff()
        {
            fixture.Resume(0);
            // Walks to x 400 and waits 20 frames, then places the heavy button 64 px right of the
            // critter, owning a far-off fan, with a corpse dropped on it.
            fixture.Go(400);
            fixture.Hold(20);
            FanZone fan = make<FanZone>(new Vector2(1200, 300));
            Button_Heavy button = make<Button_Heavy>(Game1.Player.Center + new Vector2(64, 0));
            button.OwnedObjects.Add(fan);
            make<Player_Corpse>(button.Center);
            fixture.Hold(10);
            Assert.True(fan.IsActive);

            // Per the test's name, the C press kicks the corpse off, and the fan must stop within
            // 30 frames.
            fixture.Press(Keys.C);
            fixture.Hold(30);
            Assert.False(fan.IsActive);
        }

        [Fact]
        public void TheLightButtonStartsATurretThatFires()
        {
            fixture.Resume(5);
            Turret turret = entity<Turret>();
            // The turret starts off and is switched on by reaching the light button's X; 70 more
            // frames (1120 ms) must produce at least one EnemyBullet.
            Assert.False(turret.IsActive);
            fixture.Go(entity<Button_Light>().Center.X);
            Assert.True(turret.IsActive);
            fixture.Hold(70);
            Assert.NotEmpty(MIRIZOEntityEngine.ActiveEntities.OfType<EnemyBullet>());
        }

        [Fact]
        public void AnActiveFanLiftsTheCritter()
        {
            fixture.Resume(7);
            FanZone fan = entity<FanZone>();
            fan.IsActive = true;
            // Y grows downward, so 30 frames (480 ms) holding X must leave the critter more than
            // 200 px above the fan's MaxY.
            Game1.Player.Center = new Vector2(fan.Center.X, fan.MaxY);
            fixture.Hold(30, Keys.X);
            Assert.True(Game1.Player.Center.Y < fan.MaxY - 200);
        }

        [Fact]
        public void ThreeCorpsesSinkTheWeightPlatformAndTwoDoNot()
        {
            fixture.Resume(6);
            WeightPlatform platform = entity<WeightPlatform>();
            float top = platform.Center.Y;
            // Two corpses, 80 px apart and 64 px above the platform, must not move it in 60
            // frames; a third must sink it more than 150 px within 120.
            make<Player_Corpse>(platform.Center + new Vector2(-80, -64));
            make<Player_Corpse>(platform.Center + new Vector2(0, -64));
            fixture.Hold(60);
            Assert.Equal(top, platform.Center.Y);

            make<Player_Corpse>(platform.Center + new Vector2(80, -64));
            fixture.Hold(120);
            Assert.True(platform.Center.Y > top + 150);
        }

        [Fact]
        public void ACrumblyBlockFallsAfterBeingStoodOn()
        {
            fixture.Resume(3);
            CrumblyBlock block = entity<CrumblyBlock>();
            // Placed 64 px above the block: it survives 10 frames, falls within 40 more, and the
            // critter ends lower than the block's centre.
            Game1.Player.Center = block.Center - new Vector2(0, 64);
            fixture.Hold(10);
            Assert.True(block.Alive);
            fixture.Hold(40);
            Assert.False(block.Alive);
            Assert.True(Game1.Player.Center.Y > block.Center.Y);
        }

        [Fact]
        public void ACorpseImpaledOnSpikesCanBeStoodOn()
        {
            fixture.Resume(1);
            // Tile coordinates times TILE_SIZE; the .5 puts the corpse at the middle of column 9,
            // row 8.
            Player_Corpse corpse = make<Player_Corpse>(new Vector2(9.5f, 8.5f) * Game1.TILE_SIZE);
            fixture.Hold(30);
            Assert.Equal(Player_Corpse.CorpseState.Impaled, corpse.State);
            Game1.Player.Center = corpse.Center - new Vector2(0, 70);
            fixture.Hold(60);
            // Standing on the impaled corpse for 60 frames must add no death and keep the critter
            // above it.
            Assert.Equal(0, GameState_Playing.GetInstance().TotalDeaths);
            Assert.True(Game1.Player.Center.Y < corpse.Center.Y - 60);
        }

        [Fact]
        public void ACorpseFloatsUpInWater()
        {
            fixture.Resume(3);
            Player_Corpse corpse = make<Player_Corpse>(new Vector2(19.5f, 13.5f) * Game1.TILE_SIZE);
            fixture.Hold(60);
            // Rising above the top edge of row 12 means the corpse moved up more than 1.5 tiles
            // from where it started.
            Assert.True(corpse.Center.Y < 12 * Game1.TILE_SIZE);
        }

        [Fact]
        public void ACorpseOnElectricTilesIsElectrifiedAndKillsOnTouch()
        {
            fixture.Resume(8);
            Player_Corpse corpse = make<Player_Corpse>(new Vector2(8.5f, 9.5f) * Game1.TILE_SIZE);
            fixture.Hold(10);
            Assert.Equal(Player_Corpse.CorpseState.Electrified, corpse.State);
            // Placed 60 px to the corpse's left, a single frame of contact must count one death.
            Game1.Player.Center = corpse.Center - new Vector2(60, 0);
            fixture.Hold(1);
            Assert.Equal(1, GameState_Playing.GetInstance().TotalDeaths);
        }
    }
}
