using OpenTK;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Utils.OpenGL;
using Telviren.SDK.Views.RenderStrategies;
using Xunit;

namespace Telviren.Tests
{
    /// <summary>
    /// The camera maths of the spherical strategy, which needs no GL context.
    /// </summary>
    public class RenderStrategyTests
    {
        [Fact]
        public void TheSphericalStrategyTurnsTheViewAndClampsTheFieldOfView()
        {
            var strategy = new SphericalRenderStrategy();
            float yaw = 0, pitch = 0;
            int fovChanges = 0;
            strategy.ViewChangedEvent += (r, p, y) => { pitch = p; yaw = y; };
            strategy.FieldOfViewChangedEvent += () => fovChanges++;

            // Remainders keep their sign: yaw -370 is -10, pitch 190 is 10; the view direction is
            // reported as -yaw.
            strategy.SetViewDirection(-370, 190);
            Assert.Equal(new[] { -10f, 10f }, new[] { yaw, pitch });
            Assert.Equal(10, strategy.GetViewDirection(), 5);
            // The model-view matrix turns the looked-at direction onto -Z.
            var ahead = Vector3d.TransformPosition(OpenGLUtils.CreateVector(-10, 10), strategy.ModelView);
            Assert.Equal(0, ahead.X, 6);
            Assert.Equal(0, ahead.Y, 6);
            Assert.True(ahead.Z < 0);

            // A wheel delta of 1000 narrows the vertical field of view by 10 degrees; set values
            // are held between 1 and 160.
            strategy.Zoom(1000);
            Assert.Equal(80f, strategy.VFov);
            strategy.SetFieldOfView(500);
            Assert.Equal(160f, strategy.VFov);
            strategy.SetFieldOfView(0.2);
            Assert.Equal(1f, strategy.VFov);
            Assert.Equal(3, fovChanges);
            var expected = Matrix4d.CreatePerspectiveFieldOfView(System.Math.PI / 180, 1, 0.1, 500);
            Assert.Equal(expected.M11, strategy.Projection.M11, 3);
        }

        [Fact]
        public void TheOffScreenWindowTellsItsListenersOfANewFieldOfView()
        {
            using (var window = new Telviren.SDK.Window.CameraOffScreenWindow())
            {
                window.RenderMode = Telviren.SDK.Interfaces.RenderMode.Spherical;
                var changes = 0;
                window.FieldOfViewChangedEvent += () => changes++;
                window.SetFieldOfView(60);
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void AConfigurationsMountRotationTurnsTheViewAsTheNextLookDoes()
        {
            var strategy = new SphericalRenderStrategy();
            strategy.SetViewDirection(30, 20);
            strategy.RenderConfiguration = new RenderConfiguration(new CameraServerConfiguration { GlobalYaw = 90, GlobalPitch = 10 });
            var direction = new Vector3d(0.3, -0.5, 0.8);
            var applied = Vector3d.TransformPosition(direction, strategy.ModelView);

            // Looking the same way again must not move the view.
            strategy.SetViewDirection(30, 20);
            var looked = Vector3d.TransformPosition(direction, strategy.ModelView);
            Assert.Equal(looked.X, applied.X, 6);
            Assert.Equal(looked.Y, applied.Y, 6);
            Assert.Equal(looked.Z, applied.Z, 6);
        }
    }
}
