using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    /// <summary>
    /// Keeps the game drawn in a virtual resolution, scaled into the back buffer with black bars.
    /// </summary>
    public static class ResolutionHelper
    {
        #region fields
        private static GraphicsDeviceManager graphicsDeviceManager;

        private static int virtualWidth = 1280;
        private static int virtualHeight = 720;

        private static bool isApplying;

        private static Matrix scaleMatrix = Matrix.Identity;
        #endregion

        #region properties
        public static int VIRTUAL_WIDTH { get { return virtualWidth; } }
        public static int VIRTUAL_HEIGHT { get { return virtualHeight; } }
        #endregion

        #region setup
        /// <summary>
        /// Keeps the device manager and applies it, so that the graphics device exists.
        /// </summary>
        public static void Init(ref GraphicsDeviceManager device)
        {
            graphicsDeviceManager = device;
            applyChanges();
        }

        public static void SetVirtualResolution(int width, int height)
        {
            virtualWidth = width;
            virtualHeight = height;
        }

        public static void SetResolution(int width, int height, bool fullScreen)
        {
            // applying a new size resizes the window, which calls us again: ignore that call.
            if (isApplying)
            {
                return;
            }

            graphicsDeviceManager.PreferredBackBufferWidth = width;
            graphicsDeviceManager.PreferredBackBufferHeight = height;
            graphicsDeviceManager.IsFullScreen = fullScreen;
            applyChanges();
        }

        private static void applyChanges()
        {
            isApplying = true;
            graphicsDeviceManager.ApplyChanges();
            isApplying = false;
        }
        #endregion

        #region drawing
        /// <summary>
        /// Clears the whole back buffer to black, then keeps drawing inside the largest viewport of the virtual aspect ratio.
        /// </summary>
        public static void BeginDraw()
        {
            GraphicsDevice device = graphicsDeviceManager.GraphicsDevice;
            int backBufferWidth = device.PresentationParameters.BackBufferWidth;
            int backBufferHeight = device.PresentationParameters.BackBufferHeight;

            device.Viewport = new Viewport(0, 0, backBufferWidth, backBufferHeight);
            device.Clear(Color.Black);

            float targetAspectRatio = virtualWidth / (float)virtualHeight;
            int width = backBufferWidth;
            int height = (int)(width / targetAspectRatio + 0.5f);
            if (height > backBufferHeight)
            {
                height = backBufferHeight;
                width = (int)(height * targetAspectRatio + 0.5f);
            }

            device.Viewport = new Viewport((backBufferWidth - width) / 2, (backBufferHeight - height) / 2, width, height);
            scaleMatrix = Matrix.CreateScale(width / (float)virtualWidth, height / (float)virtualHeight, 1f);
        }

        public static Matrix getTransformationMatrix()
        {
            return scaleMatrix;
        }
        #endregion
    }
}
