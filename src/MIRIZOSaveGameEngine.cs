#region Using Statements
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace DorroRix
{
#if PC
    /// <summary>
    /// An implementation of all Save/Load functionality using Windows IO
    /// </summary>
    public class MIRIZOSaveGameEngine
    {
        private const string GAME_NAME = @"The Useful Dead";
        private const string SAVE_FILE_NAME = @"savegame.sav";

        // A storage device to prompt for when SAVING:
        private StorageDevice storageDevice;

        /// <summary>
        /// Initializes the singleton instance
        /// </summary>
        public static MIRIZOSaveGameEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOSaveGameEngine();
            }
            return instance;
        }
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static MIRIZOSaveGameEngine instance;

        /// <summary>
        /// Constructor
        /// </summary>
        private MIRIZOSaveGameEngine() { }

        /// <summary>
        /// Keeps track of whether or not the save games have been loaded
        /// </summary>
        private bool saveGamesLoaded = false;
        public bool SaveGamesLoaded
        {
            get { return saveGamesLoaded; }
        }

        /// <summary>
        /// Find device using Async callback
        /// </summary>
        /// <param name="result"></param>
        private void findStorageDevice(IAsyncResult result)
        {
            storageDevice = StorageDevice.EndShowSelector(result);
            if (storageDevice != null)
            {
                if (result.AsyncState.Equals("loadRequest"))
                {
                    load();
                }
                else if (result.AsyncState.Equals("saveRequest"))
                {
                    save();
                }
            }
        }

        /// <summary>
        /// Calls LOAD, loads data
        /// </summary>
        public void Load()
        {
            if ((storageDevice == null) || (!storageDevice.IsConnected))
            {
                StorageDevice.BeginShowSelector(findStorageDevice, "loadRequest");
            }
            else
            {
                load();
            }
        }

        /// <summary>
        /// Save game implementation: call
        /// </summary>
        public void Save()
        {
            if ((storageDevice == null) || (!storageDevice.IsConnected))
            {
                StorageDevice.BeginShowSelector(findStorageDevice, "saveRequest");
            }
            else
            {
                save();
            }
        }
        

        /// <summary>
        /// Private load implementation
        /// </summary>
        private void load()
        {
            StorageContainer container = null;
            Stream stream = null;
            try
            {
                // We then open the appropriate container for our app
                IAsyncResult asyncres = storageDevice.BeginOpenContainer(GAME_NAME, null, null);

                // Wait for the WaitHandle to become signaled.
                asyncres.AsyncWaitHandle.WaitOne();

                container = storageDevice.EndOpenContainer(asyncres);

                // Close the wait handle.
                asyncres.AsyncWaitHandle.Close();

                string filename = SAVE_FILE_NAME;

                // Check to see whether the save exists.
                if (!container.FileExists(filename))
                {
                    // If not, dispose of the container and return.
                    container.Dispose();
                    Game1.CurrentData = new SaveGameData();
                    saveGamesLoaded = true;
                    return;
                }

                // Open the file.
                stream = container.OpenFile(filename, FileMode.Open);

                // Read the data
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SaveGameData));
                SaveGameData data = (SaveGameData)serializer.Deserialize(stream);

                // Close the file.
                stream.Close();

                // Dispose the container
                container.Dispose();

                // Set the settings
                Game1.CurrentData = data;
                saveGamesLoaded = true;
            }
            catch
            {
                // Release what the failed read left open
                if (stream != null)
                {
                    stream.Close();
                }
                if (container != null)
                {
                    container.Dispose();
                }
                Game1.CurrentData = new SaveGameData();
                saveGamesLoaded = true;
            }

            // Adjust game settings:
            MIRIZOAudioEngine.GetInstance().SetMusicVolume(Game1.CurrentData.MusicVolume / 10.0f);
            MIRIZOAudioEngine.GetInstance().SetSFXVolume(Game1.CurrentData.SFXVolume / 10.0f);
            saveGamesLoaded = true;
        }

        /// <summary>
        /// Private save implementation
        /// </summary>
        private void save()
        {
            StorageContainer container = null;
            Stream stream = null;
            try
            {
                // We then open the appropriate container for our app
                IAsyncResult asyncres = storageDevice.BeginOpenContainer(GAME_NAME, null, null);

                // Wait for the WaitHandle to become signaled.
                asyncres.AsyncWaitHandle.WaitOne();

                container = storageDevice.EndOpenContainer(asyncres);

                // Close the wait handle.
                asyncres.AsyncWaitHandle.Close();

                string filename = SAVE_FILE_NAME;

                // Check to see whether the save exists.
                if (container.FileExists(filename))
                {
                    // If so, delete it
                    container.DeleteFile(filename);
                }

                // Create the file
                stream = container.CreateFile(filename);

                // Write the data
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SaveGameData));
                serializer.Serialize(stream, Game1.CurrentData);

                // Close the file.
                stream.Close();

                // Dispose the container
                container.Dispose();
            }
            catch
            {
                // Release what the failed write left open
                if (stream != null)
                {
                    stream.Close();
                }
                if (container != null)
                {
                    container.Dispose();
                }
            }
        }
    }
#endif
}
