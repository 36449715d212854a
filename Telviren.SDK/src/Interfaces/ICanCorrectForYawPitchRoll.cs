using OpenTK;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Turns the view on top of the camera mount, e.g. by a measured orientation.
    /// </summary>
    public interface ICanCorrectForYawPitchRoll
    {
        /// <summary>
        /// Correction in degrees.
        /// </summary>
        void CorrectYawPitchRoll(double yaw, double pitch, double roll);

        /// <summary>
        /// Correction as a rotation; it replaces the one given in degrees.
        /// </summary>
        void SetRotation(Quaterniond q);
    }
}
