// Stand-in for Emgu CV 2.x: the colour types Bgr and Gray that Image<TColor, TDepth> takes.
namespace Emgu.CV.Structure
{
    /// <summary>
    /// A colour type: the number of channels of a pixel.
    /// </summary>
    public interface IColor
    {
        int Dimension { get; }
    }

    /// <summary>
    /// Three channels in blue, green, red order.
    /// </summary>
    public struct Bgr : IColor
    {
        public int Dimension { get { return 3; } }
    }

    /// <summary>
    /// One grey channel.
    /// </summary>
    public struct Gray : IColor
    {
        public int Dimension { get { return 1; } }
    }
}
