/*
 * Bundles one camera control request: lens, orientation and preset actions, pressed button ids and
 * a stop flag.
 */
using System.Collections.Generic;
namespace Telviren.SDK.Interfaces.Camera
{
    public interface ICameraControl
    {
        List<ILens> Lenses { get; }
        List<IOrientation> Orienations { get; }
        List<IPreset> Presets { get; }
        List<string> ButtonIdsPressed { get; }
        bool Stop { get; set; }
    }
}
