/*
 * Checks that the splash screen hands over to the main menu and that ResolutionHelper letterboxes
 * a back buffer whose shape is not 16:9.
 */
using DorroRix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace DorroRix.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameFixture fixture;

        public StartTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SplashFadesToTheMainMenu()
        {
            fixture.Change(GameState_Splash.GetInstance());
            Assert.IsType<GameState_Splash>(fixture.Game.CurrentState);
            // Enough frames to cover the 2500 ms splash, using integer division by FRAME_MS, plus
            // 60 spare frames.
            fixture.Hold(2500 / GameFixture.FRAME_MS + 60);
            Assert.IsType<GameState_MainMenu>(fixture.Game.CurrentState);
        }

        [Fact]
        public void ABackBufferThatIsNot16By9IsLetterboxed()
        {
            Viewport viewport = new Viewport();
            Matrix matrix = Matrix.Identity;
            fixture.Run(() =>
            {
                // For 960x600, keeping 16:9 at full width needs 960 * 9 / 16 = 540 rows. The 60
                // spare rows split into 30-pixel bars above and below, and both axes share the
                // 0.75 scale. The resolution is set back to 640x360 inside the same call, so later
                // pixel indexes hold even if an assertion fails.
                ResolutionHelper.SetResolution(960, 600, false);
                ResolutionHelper.BeginDraw();
                viewport = fixture.Game.GraphicsDevice.Viewport;
                matrix = ResolutionHelper.getTransformationMatrix();
                ResolutionHelper.SetResolution(640, 360, false);
            });
            Assert.Equal(new Rectangle(0, 30, 960, 540), viewport.Bounds);
            Assert.Equal(0.75f, matrix.M11, 3);
            Assert.Equal(0.75f, matrix.M22, 3);
        }
    }
}
