namespace Telviren.SDK.Interfaces
{
    public interface ICanSetViewDirection
    {
        /// <summary>
        /// Looks towards yaw and pitch, in degrees.
        /// </summary>
        void SetViewDirection(double yaw, double pitch);
    }
}
