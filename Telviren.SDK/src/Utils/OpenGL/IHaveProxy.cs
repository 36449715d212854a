namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// Interface for a proxy boolean property.
    /// Proxy buffers shall be included into rendering and AABB ect. 
    /// </summary>
    public interface IHaveProxy
    {
        /// <summary>
        /// True if this buffer is a proxy.
        /// </summary>
        bool Proxy { get; set; }
    }
}
