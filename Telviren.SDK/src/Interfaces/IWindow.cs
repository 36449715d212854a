using System.Drawing;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A drawing surface of a given size.
    /// </summary>
    public interface IWindow
    {
        Size Size { get; }

        /// <summary>
        /// Takes the new size on the next pass of the render thread.
        /// </summary>
        void Resize(Size size);

        /// <summary>
        /// Brings the surface up to date with its window.
        /// </summary>
        void Update();
    }
}
