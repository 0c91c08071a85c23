/*
 * Walks the menu screens through simulated key presses: the main menu's cursor and items, new
 * game, resume, game over, winning, hi scores, options, key binding, credits and quit. Most tests
 * enter a screen with fixture.Change or the choose helper, then call Settle after a key that
 * switches state before checking fixture.Game.CurrentState. The constructor resets
 * Game1.CurrentData, and xUnit builds a new instance per test, so each test starts from default
 * data.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DorroRix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DorroRix.Tests
{
    [Collection("Game")]
    public class ScreenTests
    {
        private readonly GameFixture fixture;

        public ScreenTests(GameFixture fixture)
        {
            this.fixture = fixture;
            Game1.CurrentData = new SaveGameData();
        }

        /// <summary>Opens the main menu on the given item and chooses it.</summary>
        private void choose(int item)
        {
            // choose sets ItemSelected directly rather than pressing arrows. The item numbers used
            // in this class are 0 resume, 1 new game, 2 hi scores, 4 credits and 5 quit.
            fixture.Change(GameState_MainMenu.GetInstance());
            GameState_MainMenu.GetInstance().ItemSelected = item;
            fixture.Press(Keys.Enter);
            fixture.Settle();
        }

        [Fact]
        public void TheMainMenuMovesStopsAtItsEndsAndChooses()
        {
            fixture.Change(GameState_MainMenu.GetInstance());
            // Eight presses past either end show clamping: the cursor stops at 0 going up and at 5
            // going down, and W and S move it like Up and Down. Three W presses from 5 land on 2,
            // which Space chooses.
            for (int i = 0; i < 8; i++)
                fixture.Press(Keys.Up);
            Assert.Equal(0, GameState_MainMenu.GetInstance().ItemSelected);
            for (int i = 0; i < 8; i++)
                fixture.Press(Keys.S);
            Assert.Equal(5, GameState_MainMenu.GetInstance().ItemSelected);
            fixture.Press(Keys.W);
            fixture.Press(Keys.W);
            fixture.Press(Keys.W);
            fixture.Press(Keys.Space);
            fixture.Settle();
            Assert.IsType<GameState_HiScores>(fixture.Game.CurrentState);
        }

        [Fact]
        public void NewGameStartsTheFirstLevelWithAHundredCritters()
        {
            // Stale deaths and timer are planted so the assertions show that New Game resets them.
            // Timer < 2000 allows for the frames run while settling.
            GameState_Playing.GetInstance().SavedDeaths = 30;
            GameState_Playing.GetInstance().Timer = 5000;
            choose(1);
            Assert.IsType<GameState_Playing>(fixture.Game.CurrentState);
            Assert.IsType<Level_1>(Game1.CurrentLevel);
            Assert.Equal(0, GameState_Playing.GetInstance().TotalDeaths);
            Assert.True(GameState_Playing.GetInstance().Timer < 2000);
        }

        [Fact]
        public void GameOverWaitsThreeSecondsBeforeAKeyLeavesForTheMainMenu()
        {
            fixture.Resume(0);
            // SavedDeaths = 100 uses up all hundred critters. After 70 frames the first Enter must
            // still be ignored, and only the second one leaves.
            GameState_Playing.GetInstance().SavedDeaths = 100;
            fixture.Hold(70);
            fixture.Press(Keys.Enter);
            Assert.IsType<GameState_Playing>(fixture.Game.CurrentState);
            fixture.Press(Keys.Enter);
            fixture.Settle();
            Assert.IsType<GameState_MainMenu>(fixture.Game.CurrentState);
        }

        [Fact]
        public void ResumeContinuesTheSuspendedLevelAndPastTheLastShowsDemoOver()
        {
            // A stored level number of 3 resumes into Level_4, carrying over the deaths and a
            // timer that only grows from 90000.
            Game1.CurrentData.SuspendedInfo_LevelNumber = 3;
            Game1.CurrentData.SuspendedInfo_Deaths = 5;
            Game1.CurrentData.SuspendedInfo_Timer = 90000;
            choose(0);
            Assert.IsType<Level_4>(Game1.CurrentLevel);
            Assert.Equal(5, GameState_Playing.GetInstance().TotalDeaths);
            Assert.True(GameState_Playing.GetInstance().Timer >= 90000);

            File.Delete(GameFixture.SaveFile);
            // 11 is past the last level, so Resume shows the demo-over screen, and its key press
            // saves before returning. The save file was deleted first to prove that.
            Game1.CurrentData.SuspendedInfo_LevelNumber = 11;
            choose(0);
            Assert.IsType<GameState_DemoOver>(fixture.Game.CurrentState);
            fixture.Press(Keys.Enter);
            fixture.Settle();
            Assert.IsType<GameState_MainMenu>(fixture.Game.CurrentState);
            Assert.True(File.Exists(GameFixture.SaveFile));
        }

        [Fact]
        public void WinningShowsTheEndingByCrittersLeftThenRecordsTheScores()
        {
            fixture.Resume(10);
            GameState_Playing.GetInstance().SavedDeaths = 95;
            GameState_Playing.GetInstance().Timer = 600000;
            fixture.Change(GameState_YouWin.GetInstance());
            fixture.Press(Keys.Enter);
            fixture.Press(Keys.Enter);
            fixture.Hold(2);
            // Index 640 * 180 + 320 is row 180, column 320, the middle of the 640x360 frame. With
            // 95 deaths that pixel is (120, 60, 60), and with 50 it is (200, 170, 60).
            Color bad = fixture.Draw()[640 * 180 + 320];
            GameState_Playing.GetInstance().SavedDeaths = 50;
            Color best = fixture.Draw()[640 * 180 + 320];
            Assert.Equal(new Color(120, 60, 60), bad);
            Assert.Equal(new Color(200, 170, 60), best);

            File.Delete(GameFixture.SaveFile);
            fixture.Press(Keys.Enter);
            fixture.Settle();
            Assert.IsType<GameState_MainMenu>(fixture.Game.CurrentState);
            // Leaving the ending records Timer as the best time and 50 lives left, clears the
            // suspended level to 0 and writes the save file.
            Assert.Equal(600000, Game1.CurrentData.Score_BestTime);
            Assert.Equal(50, Game1.CurrentData.Score_LivesLeft);
            Assert.Equal(0, Game1.CurrentData.SuspendedInfo_LevelNumber);
            Assert.True(File.Exists(GameFixture.SaveFile));
        }

        [Fact]
        public void HiScoresShowTheRecordsAndAKeyReturns()
        {
            choose(2);
            Assert.IsType<GameState_HiScores>(fixture.Game.CurrentState);
            // Default data's best time converts to "TIME UP", and changing Score_LivesLeft must
            // alter the drawn screen.
            Assert.Equal("TIME UP", MIRIZOUtility.ConvertMillisecondsToTime(Game1.CurrentData.Score_BestTime));
            Color[] before = fixture.Draw();
            Game1.CurrentData.Score_LivesLeft = 42;
            Assert.NotEqual(before, fixture.Draw());
            fixture.Press(Keys.Escape);
            fixture.Settle();
            Assert.IsType<GameState_MainMenu>(fixture.Game.CurrentState);
        }

        [Fact]
        public void TutorialsToggleInOptionsAndTheLevelsFollow()
        {
            fixture.Change(GameState_Options.GetInstance());
            // Two Downs reach the tutorials item, which Enter toggles off.
            fixture.Press(Keys.Down);
            fixture.Press(Keys.Down);
            fixture.Press(Keys.Enter);
            Assert.False(Game1.CurrentData.ShowTutorials);
            fixture.Press(Keys.Escape);
            fixture.Settle();
            Assert.IsType<GameState_MainMenu>(fixture.Game.CurrentState);

            fixture.Resume(0);
            // The same level drawn with tutorials hidden and then shown must differ.
            Color[] hidden = fixture.Draw();
            Game1.CurrentData.ShowTutorials = true;
            Assert.NotEqual(hidden, fixture.Draw());
        }

        [Fact]
        public void ABoundKeyIsTheOnePlayUsesAndEscapeCancelsThenReturns()
        {
            fixture.Change(GameState_KeyConfig.GetInstance());
            // Two Downs and Enter start binding jump, and the next key, Z, becomes WinKeys_Jump.
            // One more Down and Enter start binding kick, then Escape cancels it, which leaves the
            // default C and stays on this screen. A second Escape returns to options.
            fixture.Press(Keys.Down);
            fixture.Press(Keys.Down);
            fixture.Press(Keys.Enter);
            fixture.Press(Keys.Z);
            Assert.Equal(Keys.Z, Game1.CurrentData.WinKeys_Jump);

            fixture.Press(Keys.Down);
            fixture.Press(Keys.Enter);
            fixture.Press(Keys.Escape);
            Assert.Equal(Keys.C, Game1.CurrentData.WinKeys_Kick);
            Assert.IsType<GameState_KeyConfig>(fixture.Game.CurrentState);
            fixture.Press(Keys.Escape);
            fixture.Settle();
            Assert.IsType<GameState_Options>(fixture.Game.CurrentState);

            fixture.Resume(0);
            // X must not lift the critter, while the new jump key Z must; Velocity.Y < 0 means
            // upward.
            fixture.Hold(5, Keys.X);
            Assert.True(Game1.Player.Velocity.Y >= 0);
            fixture.Hold(5, Keys.Z);
            // Data is reset before the last assertion, so the Z binding cannot leak into later
            // tests if it fails.
            Game1.CurrentData = new SaveGameData();
            Assert.True(Game1.Player.Velocity.Y < 0);
        }

        [Fact]
        public void CreditsReturnOnAKey()
        {
            choose(4);
            Assert.IsType<GameState_Credits>(fixture.Game.CurrentState);
            fixture.Press(Keys.Space);
            fixture.Settle();
            Assert.IsType<GameState_MainMenu>(fixture.Game.CurrentState);
        }

        [Fact]
        public void QuitExitsTheProgram()
        {
            // The private _shouldExit field of the MonoGame Game is read by reflection. It is set
            // back to false afterwards so the fixture's game keeps running for the remaining
            // tests.
            FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            choose(5);
            Assert.True((bool)shouldExit.GetValue(fixture.Game));
            shouldExit.SetValue(fixture.Game, false);
        }
    }
}
