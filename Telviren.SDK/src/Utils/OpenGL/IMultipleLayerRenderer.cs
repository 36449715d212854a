using System.Collections.Generic;

namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// Draws a list of layers over a view, with the view's matrices and viewport.
    /// </summary>
    public interface IMultipleLayerRenderer : ILayerRenderer, IList<ILayerRenderBuffer>, IGLViewPort
    {
    }
}
