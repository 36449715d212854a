using System;
using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A view that can show its cameras in several render modes.
    /// </summary>
    public interface ISupportRenderModes
    {
        RenderMode RenderMode { get; set; }

        IEnumerable<RenderMode> SupportedRenderModes { get; }

        void SetRenderParameters(string name, object value);
    }

    public class RenderModeChangedEventArgs : EventArgs
    {
        public RenderModeChangedEventArgs(RenderMode renderMode)
        {
            RenderMode = renderMode;
        }

        public RenderMode RenderMode { get; private set; }
    }
}
