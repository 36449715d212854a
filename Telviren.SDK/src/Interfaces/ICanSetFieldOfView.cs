namespace Telviren.SDK.Interfaces
{
    public interface ICanSetFieldOfView
    {
        /// <summary>
        /// Field of view in degrees.
        /// </summary>
        void SetFieldOfView(double fov);
    }
}
