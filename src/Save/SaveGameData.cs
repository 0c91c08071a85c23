/*
 * Holds the saved settings, best score and suspended-run progress, with defaults set on the
 * fields. Numeric properties clamp what they are given, so stored values stay in range whatever
 * callers pass. The key bindings are plain public fields with no checks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    public class SaveGameData
    {
        private bool showTutorials = true;
        private bool firstTimeCalibrated = false;
        private int sfxVolume = 10;
        private int musicVolume = 7;
        private float renderTargetScale = 1.0f;
        /// <summary>
        /// Starts at the cap of 18,000,000 ms, which ConvertMillisecondsToTime shows as TIME UP.
        /// </summary>
        private int score_bestTime = 60000 * 300;
        private int score_livesLeft;
        private int suspendedInfo_deaths;
        private int suspendedInfo_levelNumber;
        private int suspendedInfo_timer = 0;

        public Keys WinKeys_Jump = Keys.X;
        public Keys WinKeys_Kick = Keys.C;
        public Keys WinKeys_Restart = Keys.Back;
        public Keys WinKeys_Left = Keys.Left;
        public Keys WinKeys_Right = Keys.Right;

        public bool ShowTutorials
        {
            get { return showTutorials; }
            set { showTutorials = value; }
        }

        public bool FirstTimeCalibrated
        {
            get { return firstTimeCalibrated; }
            set { firstTimeCalibrated = value; }
        }

        public int SFXVolume
        {
            get { return sfxVolume; }
            // Volumes stay on a 0 to 10 scale; 12 is stored as 10 and -3 as 0.
            set { sfxVolume = (int)MathHelper.Clamp(value, 0, 10); }
        }

        public int MusicVolume
        {
            get { return musicVolume; }
            set { musicVolume = (int)MathHelper.Clamp(value, 0, 10); }
        }

        public float RenderTargetScale
        {
            get { return renderTargetScale; }
            // A scale of 0.5 is stored as 0.75, and anything above 1.0 is stored as 1.0.
            set { renderTargetScale = MathHelper.Clamp(value, 0.75f, 1.0f); }
        }

        public int Score_BestTime
        {
            get { return score_bestTime; }
            set { score_bestTime = (int)MathHelper.Clamp(value, 0, (60000 * 300)); } //5 hours is limit
        }

        public int Score_LivesLeft
        {
            get { return score_livesLeft; }
            set { score_livesLeft = (int)MathHelper.Clamp(value, 0, 50); }
        }

        public int SuspendedInfo_Deaths
        {
            get { return suspendedInfo_deaths; }
            set { suspendedInfo_deaths = (int)MathHelper.Clamp(value, 0, 99); }
        }

        public int SuspendedInfo_LevelNumber
        {
            get { return suspendedInfo_levelNumber; }
            // Level number is kept within 0 to 48, just as deaths are kept within 0 to 99.
            set { suspendedInfo_levelNumber = (int)MathHelper.Clamp(value, 0, 48); }
        }

        public int SuspendedInfo_Timer
        {
            get { return suspendedInfo_timer; }
            // Shares the best time's cap, so a suspended timer formats as TIME UP at most.
            set { suspendedInfo_timer = (int)MathHelper.Clamp(value, 0, 60000 * 300); }
        }


    }
}
