/*
 * Checks the sound setup against the source. One test scans every .cs file under src for cue names
 * and plays each one through the sound bank on the game's thread. The other drives the options
 * screen by key presses and reads the engine's category volumes back through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DorroRix;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DorroRix.Tests
{
    [Collection("Game")]
    public class AudioTests
    {
        private readonly GameFixture fixture;

        public AudioTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string sourceFolder()
        {
            // Walks up from the test binary's folder until one holds src/DorroRix.csproj; if the
            // root is passed without finding it, Parent turns null and the loop throws.
            DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "src", "DorroRix.csproj")))
                folder = folder.Parent;
            return Path.Combine(folder.FullName, "src");
        }

        /// <summary>Every cue name the code plays: the literals it plays, and the critters' own cues.</summary>
        private static IEnumerable<string> cueNames()
        {
            HashSet<string> names = new HashSet<string>();
            foreach (string file in Directory.GetFiles(sourceFolder(), "*.cs", SearchOption.AllDirectories))
            {
                string text = File.ReadAllText(file);
                // Group 1 matches a literal passed to PlaySound, PlayMusic or GetCue, with an
                // optional verbatim @. Group 2 matches a literal assigned to music or menuMusic.
                // Names built any other way are missed.
                foreach (Match m in Regex.Matches(text, @"(?:PlaySound|PlayMusic|GetCue)\(@?""(\w+)""\)|(?:menuMusic|music)\s*=\s*""(\w+)"""))
                    names.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            }
            // Single throws unless exactly one Player.cs exists under src.
            string player = File.ReadAllText(Directory.GetFiles(sourceFolder(), "Player.cs", SearchOption.AllDirectories).Single());
            // Every animal name is joined with every suffix, so three animals and two suffixes
            // would give six cue names.
            foreach (Match animal in Regex.Matches(player, @"result = ""(\w+)"""))
                foreach (Match sound in Regex.Matches(player, @"getAnimalNameFromBodyType\(\) \+ ""(\w+)"""))
                    names.Add(animal.Groups[1].Value + sound.Groups[1].Value);
            return names;
        }

        private static float categoryVolume(string name)
        {
            // Reads the singleton's private engine field, then the first entry of MonoGame's
            // private _volume array; renamed internals break this helper, not the game.
            AudioEngine engine = (AudioEngine)typeof(MIRIZOAudioEngine).GetField("engine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MIRIZOAudioEngine.GetInstance());
            return ((float[])typeof(AudioCategory).GetField("_volume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(engine.GetCategory(name)))[0];
        }

        [Fact]
        public void EveryCueTheCodePlaysIsInTheBanksAndPlays()
        {
            // Guards the scan itself: the first name comes from the critter join, the second from
            // a literal.
            List<string> names = cueNames().ToList();
            Assert.Contains("giraffe_jump", names);
            Assert.Contains("m_endTheme", names);
            fixture.Run(() =>
            {
                foreach (string name in names)
                {
                    Cue cue = MIRIZOAudioEngine.GetInstance().SoundBank.GetCue(name);
                    // Each cue is stopped at once so sounds do not pile up over the loop.
                    cue.Play();
                    Assert.True(cue.IsPlaying, name);
                    cue.Stop(AudioStopOptions.Immediate);
                }
            });
        }

        [Fact]
        public void OptionsVolumesStopAtTheEndsAndReachTheCategories()
        {
            fixture.Change(GameState_Options.GetInstance());
            // Twelve steps is more than the 0 to 10 range, so the value must stop at 0; twelve
            // Right presses must then stop at 10.
            for (int i = 0; i < 12; i++)
                fixture.Press(Keys.Left);
            Assert.Equal(0, Game1.CurrentData.SFXVolume);
            // The category follows the setting as a tenth: 0 gives 0f and 10 gives 1f.
            Assert.Equal(0f, categoryVolume("Default"));
            for (int i = 0; i < 12; i++)
                fixture.Press(Keys.Right);
            Assert.Equal(10, Game1.CurrentData.SFXVolume);
            Assert.Equal(1f, categoryVolume("Default"));

            fixture.Press(Keys.Down);
            // Four Left presses give 3 without reaching 0, so music started at 7; four Right
            // presses return it there. 3 maps to 0.3f, compared to three decimal places.
            for (int i = 0; i < 4; i++)
                fixture.Press(Keys.Left);
            Assert.Equal(3, Game1.CurrentData.MusicVolume);
            Assert.Equal(0.3f, categoryVolume("Music"), 3);
            for (int i = 0; i < 4; i++)
                fixture.Press(Keys.Right);
            Assert.Equal(7, Game1.CurrentData.MusicVolume);
        }
    }
}
