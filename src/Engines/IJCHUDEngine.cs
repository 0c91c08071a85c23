/*
 * Draws the heads-up text over the level. A single instance is created on first use and loads the
 * medium game font once. Each Draw reads the death count and the timer from the playing state and
 * writes both as shadowed text.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    /// <summary>
    /// Draws the critters left and the time played over the level.
    /// </summary>
    public class IJCHUDEngine
    {
        private static IJCHUDEngine instance;

        private SpriteFont hudFont;

        public static IJCHUDEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new IJCHUDEngine();
            }
            return instance;
        }

        private IJCHUDEngine()
        {
            hudFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/gameFont_med");
        }

        /// <summary>
        /// Draws inside a batch already begun in virtual 1280x720 space.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Critters left are 100 minus total deaths, so 7 deaths shows "CRITTERS: 93".
            int critters = 100 - GameState_Playing.GetInstance().TotalDeaths;
            string time = MIRIZOUtility.ConvertMillisecondsToTime(GameState_Playing.GetInstance().Timer);

            // Each string is drawn twice: first a black copy two pixels right and down, then the
            // white copy over it, which makes the shadow.
            spriteBatch.DrawString(hudFont, "CRITTERS: " + critters, new Vector2(34, 26), Color.Black);
            spriteBatch.DrawString(hudFont, "CRITTERS: " + critters, new Vector2(32, 24), Color.White);
            // The time is aligned right, ending at x 1250 for the shadow and 1248 for the text,
            // and it sits one font line below the critter count.
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, hudFont, time, new Vector2(1250, 26 + hudFont.LineSpacing), Color.Black);
            MIRIZOUtility.DrawStringAlignedRight(spriteBatch, hudFont, time, new Vector2(1248, 24 + hudFont.LineSpacing), Color.White);
        }
    }
}
