using Microsoft.Xna.Framework;

namespace DorroRix.Cameras
{
    /// <summary>
    /// Follows a target through the current level, at the level's zoom.
    /// </summary>
    public class Camera2D
    {
        #region fields
        public int ViewArea_PaddingV = 64;

        private Vector2 viewSize;
        private Vector2 position;
        private float zoom = 1f;
        #endregion

        public Camera2D(float viewWidth, float viewHeight)
        {
            viewSize = new Vector2(viewWidth, viewHeight);
            position = viewSize * 0.5f;
        }

        #region update
        /// <summary>
        /// Centres the view on the target plus the level's camera offset, kept inside the level where it is larger than the view.
        /// </summary>
        public void Update(Vector2 target)
        {
            zoom = Game1.CurrentLevel.LevelZoom;
            position = target + Game1.CurrentLevel.CameraOffset;

            Vector2 halfView = viewSize / zoom * 0.5f;
            Vector2 levelSize = new Vector2(Game1.CurrentLevel.Grid_Collision.GetLength(1), Game1.CurrentLevel.Grid_Collision.GetLength(0)) * Game1.TILE_SIZE;

            position.X = clampToLevel(position.X, halfView.X, levelSize.X);
            position.Y = clampToLevel(position.Y, halfView.Y, levelSize.Y);
        }

        private float clampToLevel(float value, float halfView, float levelSize)
        {
            if (levelSize <= halfView * 2)
            {
                return levelSize * 0.5f;
            }
            return MathHelper.Clamp(value, halfView, levelSize - halfView);
        }
        #endregion

        #region view
        /// <summary>
        /// Maps the world to the virtual screen.
        /// </summary>
        public Matrix GetTransformation()
        {
            return Matrix.CreateTranslation(-position.X, -position.Y, 0f) *
                Matrix.CreateScale(zoom, zoom, 1f) *
                Matrix.CreateTranslation(viewSize.X * 0.5f, viewSize.Y * 0.5f, 0f);
        }

        /// <summary>
        /// The world pixels in view, grown by ViewArea_PaddingV on every side.
        /// </summary>
        public Rectangle ViewArea
        {
            get
            {
                Vector2 size = viewSize / zoom;
                return new Rectangle((int)(position.X - size.X * 0.5f) - ViewArea_PaddingV, (int)(position.Y - size.Y * 0.5f) - ViewArea_PaddingV,
                    (int)size.X + ViewArea_PaddingV * 2, (int)size.Y + ViewArea_PaddingV * 2);
            }
        }
        #endregion
    }
}
