/*
 * Video codec description for the Ladybug codec type. It extends VideoCodec with data format,
 * stippling, resolution, column and row counts, and the border and image-info objects. It is built
 * either from explicit values or from the protocol-buffer codec property messages, and in both
 * cases the pixel format is None.
 */
namespace Telviren.SDK.Messages.Media
{
    #region using directives

    using Telviren.SDK.Decoding.Interfaces.Media;
    using Telviren.SDK.ProtocolBuffers.Data;

    #endregion

    public class LadybugVideoCodec : VideoCodec, ILadybugVideoCodec
    {
        /// <summary>
        /// Default border and info objects; every constructor path replaces them except a null
        /// ladybugCodecProperties.
        /// </summary>
        private readonly ILadybugImageBorder _border = new LadybugImageBorder();

        private readonly ILadybugImageInfo _info = new LadybugImageInfo();

        public LadybugVideoCodec(int dataformat, bool stippled, int stippledFormat, int resolution, uint colums, uint rows, uint fullcols, uint fullrows, ILadybugImageBorder border, ILadybugImageInfo info)
            : base(VideoCodecType.Ladybug, PixelFormatType.None, colums, rows, fullcols, fullrows)
        {
            DataFormat = dataformat;
            Stippled = stippled;
            // The int is cast straight to LadybugStippledFormat, so any value is accepted.
            StippledFormat = (LadybugStippledFormat)stippledFormat;
            Resolution = resolution;
            // Columns and rows are stored here as well as in the base Width and Height passed
            // above.
            Columns = colums;
            Rows = rows;
            FullColumns = fullcols;
            FullRows = fullrows;
            _border = border;
            _info = info;
        }

        public LadybugVideoCodec(VideoCodecProperties videoCodecProperties, LadybugCodecProperties ladybugCodecProperties)
            : base(VideoCodecType.Ladybug, PixelFormatType.None, videoCodecProperties.Width, videoCodecProperties.Height, videoCodecProperties.CodedWidth, videoCodecProperties.CodedHeight)
        {

            // With null Ladybug properties, only the base dimensions from videoCodecProperties are
            // set; the Ladybug fields keep their type defaults, and the default border and info
            // objects remain.
            if (ladybugCodecProperties != null)
            {
                DataFormat = (int)ladybugCodecProperties.DataFormat;
                Stippled = ladybugCodecProperties.Stippled;

                if (ladybugCodecProperties.StippledFormatSpecified)
                {
                    StippledFormat = (LadybugStippledFormat)ladybugCodecProperties.StippledFormat;
                }
                else
                {
                    // An unspecified stippled format maps to None instead of the message's default
                    // value.
                    StippledFormat = LadybugStippledFormat.None;
                }

                Resolution = (int)ladybugCodecProperties.Resolution;
                Columns = ladybugCodecProperties.Columns;
                Rows = ladybugCodecProperties.Rows;
                // A zero full size falls back to the plain size; for example, Rows 1024 with
                // FullRows 0 gives FullRows 1024.
                FullRows = (ladybugCodecProperties.FullRows > 0) ? ladybugCodecProperties.FullRows : ladybugCodecProperties.Rows;
                FullColumns = (ladybugCodecProperties.FullColumns > 0) ? ladybugCodecProperties.FullColumns : ladybugCodecProperties.Columns;
                // Overwrites the width, height and coded sizes taken from videoCodecProperties, so
                // the Ladybug column and row counts win.
                Width = CodedWidth = ladybugCodecProperties.Columns;
                Height = CodedHeight = ladybugCodecProperties.Rows;
                _border = ladybugCodecProperties.Border;
                _info = ladybugCodecProperties.ImageInfo;

            }

        }

        public int DataFormat { get; set; }

        public bool Stippled { get; set; }

        public LadybugStippledFormat StippledFormat { get; set; }

        public int Resolution { get; set; }

        public uint Columns { get; set; }

        public uint Rows { get; set; }

        public uint FullColumns { get; set; }

        public uint FullRows { get; set; }

        public ILadybugImageBorder Border { get { return _border; } }

        public ILadybugImageInfo ImageInfo { get { return _info; } }
    }
}
