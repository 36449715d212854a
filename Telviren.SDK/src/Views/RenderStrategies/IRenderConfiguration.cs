using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Utils.OpenGL;

namespace Telviren.SDK.Views.RenderStrategies
{
    /// <summary>
    /// A camera configuration prepared for drawing: the mask textures of its cameras, keyed by T.
    /// </summary>
    public interface IRenderConfiguration<T>
    {
        ICameraServerConfiguration CameraServerConfiguration { get; }

        /// <summary>
        /// Mask texture of each camera.
        /// </summary>
        IDictionary<T, ITexture> Masks { get; }

        /// <summary>
        /// White mask for cameras without their own.
        /// </summary>
        ITexture DefaultMask { get; }

        /// <summary>
        /// True once HandleCameraServerConfiguration has built the masks.
        /// </summary>
        bool ConfigurationLoaded { get; }

        /// <summary>
        /// Builds the masks and lays out the cameras of the configuration.
        /// </summary>
        void HandleCameraServerConfiguration();
    }
}
