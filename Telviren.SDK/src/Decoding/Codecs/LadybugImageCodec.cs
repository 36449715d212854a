/*
 * Holds the description of a Ladybug image as plain settable state: image info, border and header
 * objects, data format, stippling, resolution and dimensions, plus an optional source image. The
 * constructor gives the three object properties fresh instances and RGGB stippling, so they start
 * non-null, while SourceLadybugImage starts null. FullColumns and FullRows fall back to Columns
 * and Rows until they are set to a nonzero value.
 */
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Ladybug;
using LadybugDataFormat = Telviren.SDK.Data.Types.LadybugDataFormat;
using LadybugResolution = Telviren.SDK.Data.Types.LadybugResolution;


namespace Telviren.SDK.Decoding.Codecs
{
    public class LadybugImageCodec : IImageCodec
    {
        public LadybugImageCodec()
        {
            // init default values
            this.StippledFormat = LadybugStippledFormat.LADYBUG_RGGB;
            ImageInfo = new LadybugImageInfo();
            Border = new LadybugImageBorder();
            Header = new LadybugImageHeader();
            SourceLadybugImage = null;
        }
        
        public LadybugImageInfo ImageInfo { get; set; }
        
        public LadybugImageBorder Border { get; set; }
        
        public LadybugImageHeader Header { get; set; }

        public LadybugDataFormat DataFormat { get; set; }
        
        public bool Stippled { get; set; }
        
        public LadybugStippledFormat StippledFormat { get; set; }
        
        public LadybugResolution Resolution { get; set; }
        
        public uint Columns { get; set; }
        
        public uint Rows { get; set; }
        
        private uint _fullColumns = 0;
        
        public uint FullColumns
        {
            // Zero means unset. With _fullColumns at 0 and Columns at 1024, the getter returns
            // 1024, and setting FullColumns back to 0 restores that fallback.
            get { return _fullColumns > 0 ? _fullColumns : Columns; }
            set { _fullColumns = value; }
        }
        
        private uint _fullRows = 0;
            
        public uint FullRows
        {
            get { return _fullRows > 0 ? _fullRows : Rows; }
            set { _fullRows = value; }
        }
        
        public LadybugImage? SourceLadybugImage { get; set; }
    }
}
