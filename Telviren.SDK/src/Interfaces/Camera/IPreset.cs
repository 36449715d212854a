/*
 * Holds a camera preset as a single settable integer value.
 */
namespace Telviren.SDK.Interfaces.Camera
{
    public interface IPreset
    {
        int Value { get; set; }
    }
}
