/*
 * Drives one level through the pause menu: Escape freezes play, a second Escape resumes it, and a
 * third reopens the menu so the test can quit to the main menu. The class sits in the "Game"
 * collection, so xUnit runs it one test at a time alongside the other game tests. That matters
 * because all of them act on static state such as Game1.Player.
 */
using System;
using System.IO;
using DorroRix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DorroRix.Tests
{
    [Collection("Game")]
    public class PauseTests
    {
        private readonly GameFixture fixture;

        public PauseTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void EscapePausesTheLevelResumesItAndQuitSavesToTheMainMenu()
        {
            // Deleting the save first lets the last assertion show that quitting wrote it.
            // File.Delete does nothing when the file is absent.
            string saveFile = GameFixture.SaveFile;
            File.Delete(saveFile);
            fixture.Resume(0);

            fixture.Press(Keys.Escape);
            Assert.IsType<MiniGameState_Paused>(fixture.Game.CurrentState.CurrentMiniState);
            Vector2 position = Game1.Player.Center;
            int timer = GameState_Playing.GetInstance().Timer;
            // Thirty frames of held Right must move neither the critter nor the level timer while
            // paused.
            fixture.Hold(30, Keys.Right);
            Assert.Equal(position, Game1.Player.Center);
            Assert.Equal(timer, GameState_Playing.GetInstance().Timer);

            fixture.Press(Keys.Escape);
            Assert.Null(fixture.Game.CurrentState.CurrentMiniState);
            fixture.Hold(30, Keys.Right);
            Assert.True(Game1.Player.Center.X > position.X);

            fixture.Press(Keys.Escape);
            fixture.Press(Keys.Down);
            fixture.Press(Keys.Enter);
            fixture.Settle();
            Assert.IsType<GameState_MainMenu>(fixture.Game.CurrentState);
            Assert.True(File.Exists(saveFile));
        }
    }
}
