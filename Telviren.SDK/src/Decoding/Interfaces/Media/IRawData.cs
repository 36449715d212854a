using System;

namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// Pixel data of a decoded image; disposing it releases the data.
    /// </summary>
    public interface IRawData<T> : IDisposable
    {
        T Data { get; }
    }
}
