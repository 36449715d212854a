using System;
using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A control that shows the images of a recording's frames with the recording's camera setup.
    /// </summary>
    public interface IFrameViewerControl
    {
        event EventHandler<DrawingCompletedEventArgs> DrawingCompleted;

        event ActiveStateChangedEventHandler DrawingStateChanged;

        event ViewChangedEventHandler ViewDirectionChanged;

        event FieldOfViewChangedEventHandler FieldOfViewChanged;

        event CameraSelectionChangedEventHandler<int> CameraSelectionChanged;

        ICameraServerConfiguration CameraServerConfiguration { get; set; }
    }
}
