using Telviren.SDK.Views.RenderStrategies;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A GL window that draws through a render strategy.
    /// </summary>
    public interface IWindowRenderer : IGLWindow
    {
        IRenderStrategy<int> RenderStrategy { get; set; }
    }
}
