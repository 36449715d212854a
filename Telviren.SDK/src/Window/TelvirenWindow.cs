using Telviren.SDK.Interfaces;
using Telviren.SDK.Views.RenderStrategies;
using Telviren.SDK.Views.Window;

namespace Telviren.SDK.Window
{
    /// <summary>
    /// The window of FrameViewerControl: images, layers and view changes of
    /// WindowLayerRenderStrategyImageUpload, with the view direction and field of view handed to the
    /// active strategy when it supports them.
    /// </summary>
    public class TelvirenWindow : WindowLayerRenderStrategyImageUpload, ICanSetViewDirection, ICanSetFieldOfView
    {
        public TelvirenWindow(IRenderStrategy<int> renderStrategy)
            : base(renderStrategy)
        {
        }

        public void SetViewDirection(double yaw, double pitch)
        {
            if (RenderStrategy is ICanSetViewDirection)
            {
                ((ICanSetViewDirection)RenderStrategy).SetViewDirection(yaw, pitch);
            }
        }

        public void SetFieldOfView(double fov)
        {
            if (RenderStrategy is ICanSetFieldOfView)
            {
                ((ICanSetFieldOfView)RenderStrategy).SetFieldOfView(fov);
            }
        }
    }
}
