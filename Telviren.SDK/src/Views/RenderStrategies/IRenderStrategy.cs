using System.Collections.Generic;
using System.Drawing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Utils.OpenGL;

namespace Telviren.SDK.Views.RenderStrategies
{
    /// <summary>
    /// Lays the cameras' images out on screen (sphere, panorama, grid ...): one mesh per camera,
    /// keyed by T; enumerating it gives the keys.
    /// </summary>
    public interface IRenderStrategy<T> : IEnumerable<T>, IGLViewPort, System.IDisposable
    {
        /// <summary>
        /// The mesh of a camera, or null for an unknown camera.
        /// </summary>
        IMesh this[T cam] { get; }

        /// <summary>
        /// Cameras in the order they are drawn.
        /// </summary>
        IList<T> RenderOrder { get; set; }

        Dictionary<string, object> NamedParameters { get; }

        ShaderProgram ShaderProgram { get; set; }

        /// <summary>
        /// Setting it builds the meshes for its camera configuration.
        /// </summary>
        IRenderConfiguration<T> RenderConfiguration { get; set; }

        /// <summary>
        /// Draws the view upside down, for targets whose y axis points down.
        /// </summary>
        bool FlippedVertical { get; set; }

        void PreRender();

        void Render();

        void SetViewPort(Size size);

        void SetViewPortYInverted(Size size);

        /// <summary>
        /// Disposes the meshes and forgets them.
        /// </summary>
        void ClearRenderStrategy();

        /// <summary>
        /// Applies orientation and lens commands; true when they were handled.
        /// </summary>
        bool SetCameraControl(ICameraControl control);

        /// <summary>
        /// The texture of a camera read back as a bitmap, or null for an unknown camera.
        /// </summary>
        Bitmap GetBitmap(T cam);
    }
}
