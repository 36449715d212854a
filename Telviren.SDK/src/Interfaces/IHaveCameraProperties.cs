namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Offsets of the camera from the position it is given, in metres.
    /// </summary>
    public interface IHaveCameraProperties
    {
        double LeverArmX { get; }

        double LeverArmY { get; }

        double LeverArmZ { get; }

        void SetLeverArms(double x, double y, double z);
    }
}
