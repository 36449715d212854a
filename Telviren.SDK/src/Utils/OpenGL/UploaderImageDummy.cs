/*
 * An uploader that accepts images and does nothing with them: Upload, Create and Dispose are
 * empty, and StreamIndexTexture is an empty dictionary that this class never fills. Images passed
 * with dispose set are not disposed here.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using OpenTK.Platform;

namespace Telviren.SDK.Utils.OpenGL
{
    public class UploaderImageDummy : IUploaderImage, System.IDisposable
    {

        #region Constructors and Destructors

        public UploaderImageDummy()
        {
            StreamIndexTexture = new Dictionary<int, ITexture>();
        }

        #endregion

        #region Public Methods and Operators

        public void Upload(IList<IFrameImage> images, bool dispose)
        { }

        public void Upload(IFrameImage image, bool dispose)
        { }

        public void Create()
        {
        }

        #endregion

        #region Public Properties

        public IDictionary<int,ITexture> StreamIndexTexture { get; private set; }

        #endregion

        public void Dispose()
        {
        }
    }
}
