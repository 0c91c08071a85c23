/*
 * Wraps the XACT audio engine, sound bank and wave bank as a lazily created singleton, loaded from
 * fixed content paths on the first GetInstance. Game1.CurrentData must be set before that first
 * call, because loading reads the saved volumes. Sound effects go through a fixed pool of 30 cues
 * that PlaySound reuses, while one music cue is tracked by name. Update must run every frame so
 * the engine keeps processing its cues.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DorroRix
{
    public class MIRIZOAudioEngine
    {
        /// <summary>
        /// When all 30 pool cues are playing, PlaySound drops the request and returns false.
        /// </summary>
        private const int MAX_SIMULTANEOUS_SFX = 30;

        private static MIRIZOAudioEngine instance;
        public static MIRIZOAudioEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOAudioEngine();
            }
            return instance;
        }

        private List<Cue> sfxBank = new List<Cue>();
        private AudioEngine engine;
        private SoundBank soundBank;
        private WaveBank waveBank;
        private float pitch;

        /// <summary>
        /// Remembered so PlayMusic can skip a request for the track that is already current.
        /// </summary>
        private Cue currentMusic;

        private MIRIZOAudioEngine()
        {
            customLoadContent();
        }

        public SoundBank SoundBank { get { return soundBank; } }
        public WaveBank WaveBank { get { return waveBank; } }

        private void customLoadContent()
        {
            engine = new AudioEngine("Content\\Audio\\dunce.xgs");
            soundBank = new SoundBank(engine, "Content\\Audio\\Sound Bank.xsb");
            waveBank = new WaveBank(engine, "Content\\Audio\\Wave Bank.xwb");
            // Updates the engine once after loading the banks and before the first cues are
            // fetched.
            engine.Update();
            // Starts with a stopped "m_silence" cue, so currentMusic is never null and PlayMusic
            // can compare names from the first call.
            currentMusic = soundBank.GetCue("m_silence");
            currentMusic.Stop(AudioStopOptions.Immediate);
            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++)
            {
                // Fills every slot with a "dummySound" cue, so IsPlaying and Name can be read from
                // the start without null checks.
                sfxBank.Add(soundBank.GetCue("dummySound"));
            }

            SetMusicVolume(Game1.CurrentData.MusicVolume);
            SetSFXVolume(Game1.CurrentData.SFXVolume);
        }

        public void Update(GameTime gameTime)
        {
            engine.Update();
            // The stored pitch is kept between 0.25 and 2.0.
            pitch = MathHelper.Clamp(pitch, 0.25f, 2.0f);
        }

        /// <summary>
        /// Counts only pooled cues, so sounds started by PlaySoundWithoutEffects are not included;
        /// for example, three playing "fire" cues return 3.
        /// </summary>
        public int HowManyActive(string soundName)
        {
            int total = 0;
            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++)
            {
                if (sfxBank[i].Name == soundName && sfxBank[i].IsPlaying)
                {
                    total++;
                }
            }
            return total;
        }
        
        public void PlayMusic(string trackName)
        {
            // Null or empty names map to the silence cue.
            if (trackName == null || trackName == "") { trackName = "m_silence"; }

            if (trackName != currentMusic.Name)
            {
                currentMusic = soundBank.GetCue(trackName);
                currentMusic.Play();
            }
        }

        public bool PlaySound(string soundName)
        {

            // Takes the first idle slot and overwrites it with a new cue for the requested sound.
            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++)
            {
                if (!sfxBank[i].IsPlaying)
                {
                    sfxBank[i] = soundBank.GetCue(soundName);
                    sfxBank[i].Play();
                    return true;
                }
            }
            return false; // no sounds were free for us to play
        }

        public void PlaySoundWithoutEffects(string soundName)
        {
            // Bypasses the pool, so these sounds are neither limited to 30 nor counted by
            // HowManyActive.
            Cue sound = soundBank.GetCue(soundName);
            sound.Play();
        }

        public void SetPitch(float pitch)
        {
            // The parameter hides the field, so it is clamped first and then stored with
            // this.pitch.
            pitch = MathHelper.Clamp(pitch, 0.25f, 2.0f);
            this.pitch = pitch;
        }

        public void SetMusicVolume(float volume)
        {
            volume = MathHelper.Clamp(volume, 0.0f, 1.0f);
            // Music and sound effects are set through the engine's "Music" and "Default"
            // categories, each clamped to the 0 to 1 range.
            engine.GetCategory("Music").SetVolume(volume);
        }

        public void SetSFXVolume(float volume)
        {
            volume = MathHelper.Clamp(volume, 0.0f, 1.0f);
            engine.GetCategory("Default").SetVolume(volume);
        }
    }
}
