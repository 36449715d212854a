namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// Video codec of Ladybug panoramic images: the camera's data format and the image grid.
    /// </summary>
    public interface ILadybugVideoCodec : IVideoCodec
    {
        int DataFormat { get; }

        bool Stippled { get; }

        LadybugStippledFormat StippledFormat { get; }

        int Resolution { get; }

        uint Columns { get; }

        uint Rows { get; }

        uint FullColumns { get; }

        uint FullRows { get; }

        ILadybugImageBorder Border { get; }

        ILadybugImageInfo ImageInfo { get; }
    }
}
