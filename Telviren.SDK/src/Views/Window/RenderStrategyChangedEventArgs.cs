using Telviren.SDK.Views.RenderStrategies;
using System;

namespace Telviren.SDK.Views.Window
{
    /// <summary>
    /// Contains event data for the event: RenderStrategyChanged.
    /// </summary>
    public class RenderStrategyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new RenderStrategyChangedEventArgs for the given Render Strategy
        /// </summary>
        /// <param name="newRenderStrategy"></param>
        public RenderStrategyChangedEventArgs(IRenderStrategy<int> newRenderStrategy)
        {
            // The instance is stored as given, so handlers see the same strategy the window
            // switches to; null is never passed by the RenderStrategy setter.
            NewRenderStrategy = newRenderStrategy;
        }




        /// <summary>
        /// Represents the new Render Strategy that is going to replace the old one.
        /// </summary>
        public IRenderStrategy<int> NewRenderStrategy { get; private set; }
    }
}
