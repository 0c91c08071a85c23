using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using DorroRix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorroRix.Tests
{
    /// <summary>
    /// Every test class in "Game" shares this one fixture. With parallel runs off, tests run one at
    /// a time on the same Game1, so state carries from test to test.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// One real Game1 for the whole run, on a thread of its own (its GL context lives there).
    /// Frames are Game1's own Update, with the keys the test holds put into MonoGame's keyboard.
    /// </summary>
    public class GameFixture : IDisposable
    {
        /// <summary>
        /// 16 ms per frame is about 60 frames a second. Hold advances game time by this much per
        /// frame.
        /// </summary>
        public const int FRAME_MS = 16;

        /// <summary>
        /// Update and Draw are protected, and MonoGame's held keys live in Keyboard._keys, a
        /// private static list. A rename on either side makes these null.
        /// </summary>
        private static readonly MethodInfo update = typeof(Game1).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly MethodInfo draw = typeof(Game1).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo keysField = typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Thread thread;
        /// <summary>
        /// Total game time. It only grows, across all tests.
        /// </summary>
        private TimeSpan total;

        public Game1 Game;
        public readonly string SaveFolder;

        /// <summary>Where the Storage replacement keeps the save file, under the tests' own home folder.</summary>
        public static string SaveFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify), "The Useful Dead", "savegame.sav"); }
        }

        public GameFixture()
        {
            // A fresh temp folder per run. HOME is set before Game1 is made: on Unix .NET takes
            // the documents folder from HOME, so saves land here rather than in the user's own
            // folder.
            SaveFolder = Path.Combine(Path.GetTempPath(), "dorrorix-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SaveFolder);
            Environment.SetEnvironmentVariable("HOME", SaveFolder);

            // One consumer thread runs queued actions in order. It is a background thread, so it
            // cannot keep the process alive.
            thread = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); });
            thread.IsBackground = true;
            thread.Start();
            Run(() =>
            {
                Game = new Game1(new[] { "window" });
                // One frame so the game has loaded before any test runs.
                Game.RunOneFrame();
            });
        }

        /// <summary>Runs the action on the game's thread and rethrows what it threw.</summary>
        public void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                // The exception is kept and done is set in finally, so Wait returns even when the
                // action throws.
                work.Add(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null)
                throw new Exception(error.Message, error);
        }

        /// <summary>Game1.Update for the given frames, the keys held all along.</summary>
        public void Hold(int frames, params Keys[] keys)
        {
            Run(() =>
            {
                // Clearing first drops keys from the previous call; clearing after means no key
                // stays held between calls.
                List<Keys> held = (List<Keys>)keysField.GetValue(null);
                held.Clear();
                held.AddRange(keys);
                for (int i = 0; i < frames; i++)
                {
                    total += TimeSpan.FromMilliseconds(FRAME_MS);
                    update.Invoke(Game, new object[] { new GameTime(total, TimeSpan.FromMilliseconds(FRAME_MS)) });
                }
                held.Clear();
            });
        }

        /// <summary>A key pressed for one frame, then one frame with nothing held.</summary>
        public void Press(Keys key)
        {
            Hold(1, key);
            // The empty frame releases the key, so code that waits for a key to go down sees each
            // Press as a new one.
            Hold(1);
        }

        /// <summary>Frames with no key held until the state's fade is over.</summary>
        public void Settle()
        {
            // 60 frames, 960 ms of game time.
            Hold(60);
        }

        /// <summary>Changes the game state, and waits out the fade.</summary>
        public void Change(GameState state)
        {
            Run(() => Game1.Instance.ChangeGameState(state));
            Settle();
        }

        /// <summary>Plays the level at Game1's index, as Resume does, with no deaths and no time.</summary>
        public void Resume(int level)
        {
            Run(() => Game1.ResumeGame(level, 0, 0));
            Settle();
        }

        /// <summary>Walks the critter (Left or Right, with any other keys held) until it is near x.</summary>
        public void Go(float x, params Keys[] keys)
        {
            // At most 900 frames (14.4 s), so a stuck critter ends the walk instead of hanging.
            // The direction is chosen again each frame, so an overshoot turns back. The walk stops
            // within 10 px.
            for (int i = 0; i < 900 && Math.Abs(Game1.Player.Center.X - x) >= 10; i++)
            {
                Keys[] held = new Keys[keys.Length + 1];
                held[0] = Game1.Player.Center.X < x ? Keys.Right : Keys.Left;
                keys.CopyTo(held, 1);
                Hold(1, held);
            }
        }

        /// <summary>Game1.Draw of one frame, read back from the back buffer.</summary>
        public Color[] Draw()
        {
            Color[] pixels = null;
            Run(() =>
            {
                draw.Invoke(Game, new object[] { new GameTime(total, TimeSpan.FromMilliseconds(FRAME_MS)) });
                // Sized from the back buffer's size at the time it is read.
                pixels = new Color[Game.GraphicsDevice.PresentationParameters.BackBufferWidth * Game.GraphicsDevice.PresentationParameters.BackBufferHeight];
                Game.GraphicsDevice.GetBackBufferData(pixels);
            });
            return pixels;
        }

        public void Dispose()
        {
            work.CompleteAdding();
            Directory.Delete(SaveFolder, true);
        }
    }
}
