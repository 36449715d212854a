namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A view that the mouse wheel zooms.
    /// </summary>
    public interface ICanZoom
    {
        /// <summary>
        /// Zooms by a mouse wheel delta; positive zooms in.
        /// </summary>
        void Zoom(int delta);
    }
}
