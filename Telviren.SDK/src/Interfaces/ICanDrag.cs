namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A view that follows the mouse while it is dragged.
    /// </summary>
    public interface ICanDrag
    {
        /// <summary>
        /// Moves the view by the mouse movement since the last call, in pixels.
        /// </summary>
        void Drag(int deltaX, int deltaY);
    }
}
