namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Raised when the field of view changed; read it with GetFieldOfView.
    /// </summary>
    public delegate void FieldOfViewChangedDelegate();

    public interface IHaveFieldOfView
    {
        /// <summary>
        /// Horizontal field of view in degrees.
        /// </summary>
        double GetFieldOfView();

        event FieldOfViewChangedDelegate FieldOfViewChangedEvent;
    }
}
