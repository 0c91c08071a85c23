/*
 * Static helpers for direction vectors, random picks, millisecond timers, time strings, anchored
 * text and tile-map drawing. The random helpers draw from the shared Game1.RandomNumber. Both tile
 * drawers read Game1.Camera.ViewArea so they loop only over tiles the camera covers. The direction
 * helpers treat (0, -1), screen up, as angle zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    public static class MIRIZOUtility
    {
        /// <summary>
        /// Atan2 gets X then -Y, so the angle is measured from screen up toward +X: (0, -1) gives 0
        /// and (1, 0) gives π/2.
        /// </summary>
        public static float Vector2ToRadians(Vector2 input)
        {
            return (float)Math.Atan2(input.X, -input.Y);
        }

        /// <summary>
        /// A zero vector is returned unchanged, because normalizing a zero-length vector would
        /// divide by zero.
        /// </summary>
        public static Vector2 SafeNormalize(Vector2 vector2)
        {
            Vector2 result = vector2;

            if (result != Vector2.Zero)
            {
                result.Normalize();
            }
            return result;
        }

        /// <summary>
        /// Adds the elapsed time and returns true once the limit is reached, then either restarts
        /// at 0, dropping any overshoot, or holds at the limit. Example: timer 990, limit 1000,
        /// elapsed 16 gives 1006, which becomes 0 with reset or 1000 without.
        /// </summary>
        public static bool IncrementTimer(ref int timer, int limit, int elapsedTimeMilliseconds, bool reset)
        {
            timer += elapsedTimeMilliseconds;

            if (timer >= limit)
            {
                if (reset)
                {
                    timer = 0;
                }
                else
                {
                    timer = limit;
                }
                return true;
            }
            return false;
        }

        public static Vector2 GetRandomVector2()
        {
            return GetRandomVector2(0, 360);
        }

        /// <summary>
        /// Rotates screen up by a random whole number of degrees between the bounds; an empty or
        /// inverted range gives a zero vector.
        /// </summary>
        public static Vector2 GetRandomVector2(int minDegrees, int maxDegrees)
        {
            if (minDegrees >= maxDegrees)
            {
                return Vector2.Zero;
            }

            Vector2 retVal = Vector2.Transform(new Vector2(0.0f, -1.0f), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(minDegrees, maxDegrees))));
            retVal.Normalize();
            return retVal;
        }

        /// <summary>
        /// Returns true when the draw from Next(0, 100) is below the percentage, so 50 is true for
        /// draws 0 to 49, 0 or less is never true and 100 or more always is.
        /// </summary>
        public static bool GetRandomBool(int percentChanceOfTrue)
        {
            int percent = Game1.RandomNumber.Next(0, 100);

            if (percent < percentChanceOfTrue)
            {
                return true;
            }
            return false;
        }

        public static bool GetRandomBool()
        {
            return GetRandomBool(50);
        }


        /// <summary>
        /// Subtracting half the measured size makes the given point the text's centre; truncating
        /// to int keeps glyphs on whole pixels.
        /// </summary>
        public static void DrawStringCentered(SpriteBatch spriteBatch, SpriteFont drawFont, string text, Vector2 textPosition, Color color)
        {
            Vector2 textSize = drawFont.MeasureString(text) * 0.5f;
            textPosition.X = (int)(textPosition.X - textSize.X);
            textPosition.Y = (int)(textPosition.Y - textSize.Y);
            spriteBatch.DrawString(drawFont, text, textPosition, color);
        }

        /// <summary>
        /// Subtracting the full size on both axes makes the given point the text's bottom-right
        /// corner.
        /// </summary>
        public static void DrawStringAlignedRight(SpriteBatch spriteBatch, SpriteFont drawFont, string text, Vector2 textPosition, Color color)
        {
            Vector2 textSize = drawFont.MeasureString(text);
            textPosition.X = (int)(textPosition.X - textSize.X);
            textPosition.Y = (int)(textPosition.Y - textSize.Y);
            spriteBatch.DrawString(drawFont, text, textPosition, color);
        }

        public static Vector2 VectorFacingTarget(Vector2 currentVector, Vector2 targetVector)
        {
            return (targetVector - currentVector);
        }

        public static Vector2 NormalizedVectorFacingTarget(Vector2 currentVector, Vector2 targetVector)
        {
            return SafeNormalize(targetVector - currentVector);
        }

        /// <summary>
        /// Turns the direction to the target by random degrees between the bounds to add spread; a
        /// maximum below the minimum gives the unrotated direction.
        /// </summary>
        public static Vector2 NormalizedVectorFacingTarget(Vector2 currentVector, Vector2 targetVector, int varMinDeg,int varMaxDeg)
        {
            if (varMaxDeg < varMinDeg)
            {
                return NormalizedVectorFacingTarget(currentVector, targetVector);
            }

            return SafeNormalize(Vector2.Transform(targetVector - currentVector, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(varMinDeg, varMaxDeg)))));
        }
        
        /// <summary>
        /// Formats as hours:minutes:seconds, with minutes and seconds padded to two digits and
        /// hours left unpadded, so 3,725,000 gives 1:02:05. From 18,000,000 (five hours) up the
        /// result is TIME UP, and 1 or less gives dashes.
        /// </summary>
        public static string ConvertMillisecondsToTime(int milliseconds)
        {
            if (milliseconds >= 60000 * 300)
            {
                return "TIME UP";
            }
            if (milliseconds <= 1)
            {
                return "--:--:--";
            }

            int hours = milliseconds / 3600000;
            int minutes = (milliseconds % 3600000)/60000;
            int secondsRemainder = (milliseconds % 60000);
            int seconds = secondsRemainder / 1000;

            string Hours = hours.ToString();
            string Minutes;
            string Seconds;

            if (minutes < 10)
            {
                Minutes = "0" + minutes.ToString();
                
            }
            else
            {
                Minutes = minutes.ToString();
            }

            if (seconds < 10)
            {
                Seconds = "0" + seconds.ToString();
            }
            else
            {
                Seconds = seconds.ToString();
            }

            return Hours + ":" + Minutes + ":" + Seconds;
        }

        /// <summary>
        /// Draws each positive cell of a map indexed [row, column]. Each cell value is a 1-based
        /// index into the tileset, counted left to right and then top to bottom; 0 or less stays
        /// empty.
        /// </summary>
        public static void DrawTiles(SpriteBatch spriteBatch, int[,] tileArray, Texture2D tileSet, int tileSize, Color tileColor)
        {
            // Number of tile columns in the tileset, forced to at least 1 so the divide and modulo
            // below never use zero.
            int tileSetSizeInTiles = (tileSet.Width / tileSize);
            int arrayWidthInTiles = tileArray.GetLength(0);
            int arrayHeightInTiles = tileArray.GetLength(1);

            if (tileSetSizeInTiles <= 0)
            {
                tileSetSizeInTiles = 1;
            }

            //
            //Culling Extra Code
            //
            int widthLowerBound = Game1.Camera.ViewArea.Left / tileSize;
            // Turns the camera view in pixels into tile bounds, then clamps the column bound to
            // the array's second dimension and the row bound to its first.
            int widthUpperBound = Game1.Camera.ViewArea.Right / tileSize;
            int heightLowerBound = Game1.Camera.ViewArea.Top / tileSize;
            int heightUpperBound = Game1.Camera.ViewArea.Bottom / tileSize;

            if (widthLowerBound < 0)
            {
                widthLowerBound = 0;
            }
            if (widthUpperBound > arrayHeightInTiles)
            {
                widthUpperBound = arrayHeightInTiles;
            }
            if (heightLowerBound < 0)
            {
                heightLowerBound = 0;
            }
            if (heightUpperBound > arrayWidthInTiles)
            {
                heightUpperBound = arrayWidthInTiles;
            }

            for (int y = heightLowerBound; y < heightUpperBound; y++)
            {
                for (int x = widthLowerBound; x < widthUpperBound; x++)
                {
                    if (tileArray[y, x] > 0)
                    {
                        // Example: a 256-pixel-wide tileset with 32-pixel tiles has 8 columns, so
                        // value 10 becomes index 9, which is row 1, column 1, and the source
                        // starts at (32, 32).
                        int tileIndexY = (tileArray[y, x] - 1) / tileSetSizeInTiles;
                        int tileIndexX = (tileArray[y, x] - 1) % tileSetSizeInTiles;

                        spriteBatch.Draw(tileSet, new Rectangle(x * tileSize, y * tileSize, tileSize, tileSize), new Rectangle(tileIndexX * tileSize, tileIndexY * tileSize, tileSize, tileSize), tileColor);
                    }
                }
            }
        }

        /// <summary>
        /// Same as DrawTiles, but for a tileset whose cells are tileSize + spaceAmount pixels
        /// apart.
        /// </summary>
        public static void DrawTiles_Spaced(SpriteBatch spriteBatch, int[,] tileArray, Texture2D tileSet, int tileSize, int spaceAmount, Color tileColor)
        {
            int tileSetSizeInTiles = (tileSet.Width / (tileSize + spaceAmount));
            int arrayWidthInTiles = tileArray.GetLength(0);
            int arrayHeightInTiles = tileArray.GetLength(1);

            if (tileSetSizeInTiles <= 0)
            {
                tileSetSizeInTiles = 1;
            }

            //
            //Culling Extra Code
            //
            int widthLowerBound = Game1.Camera.ViewArea.Left / tileSize;
            int widthUpperBound = Game1.Camera.ViewArea.Right / tileSize;
            int heightLowerBound = Game1.Camera.ViewArea.Top / tileSize;
            int heightUpperBound = Game1.Camera.ViewArea.Bottom / tileSize;

            if (widthLowerBound < 0)
            {
                widthLowerBound = 0;
            }
            if (widthUpperBound > arrayHeightInTiles)
            {
                widthUpperBound = arrayHeightInTiles;
            }
            if (heightLowerBound < 0)
            {
                heightLowerBound = 0;
            }
            if (heightUpperBound > arrayWidthInTiles)
            {
                heightUpperBound = arrayWidthInTiles;
            }

            for (int y = heightLowerBound; y < heightUpperBound; y++)
            {
                for (int x = widthLowerBound; x < widthUpperBound; x++)
                {
                    if (tileArray[y, x] > 0)
                    {
                        int tileIndexY = (tileArray[y, x] - 1) / tileSetSizeInTiles;
                        int tileIndexX = (tileArray[y, x] - 1) % tileSetSizeInTiles;

                        // Source and destination are both grown by the spacing and shifted by half
                        // of it, so neighbouring tiles overlap by spaceAmount pixels. Example:
                        // tileSize 16 and spacing 2 read value 1 from (1, 1, 18, 18) and draw it
                        // 18 pixels wide at x * 16 - 1.
                        spriteBatch.Draw(tileSet, new Rectangle(x * tileSize - (spaceAmount/2), y * tileSize - (spaceAmount/2), tileSize + (spaceAmount), tileSize + (spaceAmount)), new Rectangle(tileIndexX * (tileSize + spaceAmount) + spaceAmount/2, tileIndexY * (tileSize + spaceAmount) + spaceAmount/2, tileSize + spaceAmount, tileSize + spaceAmount), tileColor);
                    }
                }
            }
        }
    }

}
