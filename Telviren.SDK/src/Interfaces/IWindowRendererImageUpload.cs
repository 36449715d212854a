using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Provides functionality to set the cameraserver configution and to upload the images via "UploadImages" method
    /// To visualize the images use the WindowRenderer
    /// </summary>
    public interface IWindowRendererImageUpload : IWindowRenderer
    {
        /// <summary>
        /// Uploads the images and trigger texture creation on next render cycle
        /// </summary>
        /// <param name="images">Images.</param>
        /// <param name="dispose">If set to <c>true</c> dispose.</param>
        void UploadImages(IEnumerable<IFrameImage> images, bool dispose);
    }
}
