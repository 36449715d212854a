/*
 * Renderable mesh made of vertices, a material texture, a mask texture, a depth-test switch and a
 * blend mode.
 */
namespace Telviren.SDK.Utils.OpenGL
{
    using Telviren.SDK.Interfaces;

    /// <summary>
    /// NONE comes first, so it is the default blend.
    /// </summary>
    public enum BlendMode
    {
        NONE,
        MIXTURE,
        MAX
    }

    public interface IMesh : IRender
    {
        IVertexBuffer Vertices { get; set; }
        ITexture Material { get; set; }
        ITexture Mask { get; set; }
        bool DepthCheck { get; set; }
        BlendMode Blend { get; set; }
    }
}
