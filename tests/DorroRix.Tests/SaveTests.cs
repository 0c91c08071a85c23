/*
 * Round-trips SaveGameData through MIRIZOSaveGameEngine and checks what Load gives when no save
 * file exists. Save and Load run inside fixture.Run and act on the static Game1.CurrentData.
 */
using System;
using System.IO;
using DorroRix;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DorroRix.Tests
{
    [Collection("Game")]
    public class SaveTests
    {
        private readonly GameFixture fixture;

        public SaveTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SavedDataComesBackOnLoad()
        {
            // Each field gets a distinctive value, so one that Load drops or mixes up shows as a
            // mismatch.
            SaveGameData data = new SaveGameData();
            data.SFXVolume = 3;
            data.MusicVolume = 4;
            data.ShowTutorials = false;
            data.WinKeys_Jump = Keys.Z;
            data.SuspendedInfo_LevelNumber = 5;
            data.SuspendedInfo_Deaths = 12;
            data.SuspendedInfo_Timer = 34567;
            data.Score_BestTime = 123456;
            data.Score_LivesLeft = 40;
            Game1.CurrentData = data;
            fixture.Run(() =>
            {
                MIRIZOSaveGameEngine.GetInstance().Save();
                // Swapping in fresh data between Save and Load means the values asserted below can
                // only have come from the file.
                Game1.CurrentData = new SaveGameData();
                MIRIZOSaveGameEngine.GetInstance().Load();
            });

            SaveGameData loaded = Game1.CurrentData;
            // Defaults are restored before any assertion, so a failure here does not leak these
            // values into later tests.
            Game1.CurrentData = new SaveGameData();
            Assert.NotSame(data, loaded);
            Assert.Equal((3, 4, false, Keys.Z), (loaded.SFXVolume, loaded.MusicVolume, loaded.ShowTutorials, loaded.WinKeys_Jump));
            Assert.Equal((5, 12, 34567), (loaded.SuspendedInfo_LevelNumber, loaded.SuspendedInfo_Deaths, loaded.SuspendedInfo_Timer));
            Assert.Equal((123456, 40), (loaded.Score_BestTime, loaded.Score_LivesLeft));
        }

        [Fact]
        public void WithNoSaveFileLoadGivesTheDefaults()
        {
            File.Delete(GameFixture.SaveFile);
            // Setting 2 first proves Load overwrote the volume with the default 10. The default
            // best time is 60000 * 300 = 18,000,000.
            Game1.CurrentData.SFXVolume = 2;
            fixture.Run(() => MIRIZOSaveGameEngine.GetInstance().Load());
            Assert.Equal(10, Game1.CurrentData.SFXVolume);
            Assert.Equal(60000 * 300, Game1.CurrentData.Score_BestTime);
        }
    }
}
