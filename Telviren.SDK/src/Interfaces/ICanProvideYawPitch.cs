namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Tells where on the sphere a screen point looks.
    /// </summary>
    public interface ICanProvideYawPitch
    {
        /// <summary>
        /// Yaw and pitch in degrees, or null when the point shows no direction.
        /// </summary>
        IPair<double, double> GetYawPitchFromScreenXY(int x, int y);
    }
}
