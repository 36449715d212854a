/*
 * Uploads one or many frame images, each call taking a dispose flag, and exposes a dictionary of
 * textures keyed by stream index.
 */
namespace Telviren.SDK.Utils.OpenGL
{
    using Telviren.SDK.Interfaces;
    using System;
    using System.Collections.Generic;

    public interface IUploaderImage : IDisposable
    {
        void Upload(IList<IFrameImage> images, bool dispose);

        void Upload(IFrameImage image, bool dispose);

        void Create();

        IDictionary<int, ITexture> StreamIndexTexture { get; }
    }
}
