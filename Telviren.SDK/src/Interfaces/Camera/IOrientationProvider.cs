/*
 * Publishes batches of orientation actions through NewOrientationsEvent, the counterpart of
 * ILensProvider for lens actions.
 */
using System.Collections.Generic;

namespace Telviren.SDK.Interfaces.Camera
{
    public delegate void NewOrientationsEventHandler(object sender, IEnumerable<IOrientation> orientations);

    public interface IOrientationProvider
    {
        event NewOrientationsEventHandler NewOrientationsEvent;
    }
}
