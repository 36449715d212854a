/*
 * Declares the shared event delegate signatures used across the SDK for layers, commands, frame
 * images, progress and view changes.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Tells that the sender has finished its work.
    /// </summary>
    public delegate void CompletedEventHandler(object sender);

    public delegate void LayerAddedEventHandler(object sender, ILayerAddedEventArgs args);

    public delegate void LayerRemovedEventHandler(object sender, ILayerRemovedEventArgs args);

    /// <summary>
    /// Angles come as doubles here, while ViewChangedDelegate uses floats in roll, pitch, yaw
    /// order.
    /// </summary>
    public delegate void MouseYawPitchDelegate(double yaw, double pitch);

    public delegate void NewCommandsEventHandler(object sender, IEnumerable<Telviren.SDK.Interfaces.Commands.ICommand> commands);

    public delegate void NewFrameImagesEventHandler(object sender, IEnumerable<IFrameImage> frameImage);

    public delegate void ProgressEventHandler(object sender, IProgressEventArgs args);

    public delegate void ViewChangedDelegate(float roll, float pitch, float yaw);

    /// <summary>
    /// Handlers get the ids as a mutable List, not a read-only sequence.
    /// </summary>
    public delegate void VisbleCamIDsChangedDelegate(List<int> camIDs);
}
