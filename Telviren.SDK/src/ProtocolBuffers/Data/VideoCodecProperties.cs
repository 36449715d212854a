/*
 * Describes one video frame as a protobuf-net contract that can be written to and read from the
 * protobuf wire format: a pixel format, several sizes, a key-frame flag, a line stride and a
 * repeated list of image entries. Each optional scalar sits in a nullable backing field, so the
 * class can tell "never set" apart from "set to zero or false". The public value property reads
 * that field and falls back to a default when it is null. The matching Specified property reports
 * or toggles presence, and the private ShouldSerialize and Reset methods let serializers skip
 * absent members. Fields the contract does not declare are kept in an extension object, so they
 * survive a read followed by a write.
 */
namespace Telviren.SDK.ProtocolBuffers.Data {
    using ProtoBuf;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <summary>Propiedades del códec de video</summary>
    [global::System.Serializable()]
    [global::ProtoBuf.ProtoContract(Name="VideoCodecProperties")]
    public class VideoCodecProperties : global::ProtoBuf.IExtensible {
        /// <summary>
        /// Null means the pixel format was never set or has been cleared. In that state nothing is
        /// written for field 301, and the getter answers with the YUV420P fallback.
        /// </summary>
        private VideoCodecProperties.PixelFormatType? _PixelFormat;
        /// <summary>
        /// Each nullable field here follows the same rule as the pixel format. Null means absent
        /// and not serialized, while any stored value, even 0 or false, counts as present and is
        /// written.
        /// </summary>
        private uint? _Width;
        private uint? _Height;
        private bool? _IsKeyFrame;
        private uint? _CodedWidth;
        private uint? _CodedHeight;
        /// <summary>
        /// Created once with the object and never replaced, since the property has no setter.
        /// Callers and the deserializer add to or clear this same list instead of assigning a new
        /// one.
        /// </summary>
        private readonly System.Collections.Generic.List<Telviren.SDK.ProtocolBuffers.Data.ImageArray> _MultiImage = new System.Collections.Generic.List<Telviren.SDK.ProtocolBuffers.Data.ImageArray>();
        private uint? _LineStride;
        /// <summary>
        /// Each ProtoEnum attribute pins a wire value, so the numbers decide what is written, not
        /// the member order or names. Renumbering a member changes how previously written data is
        /// read back.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name="PixelFormatType")]
        public enum PixelFormatType {
            
            /// <summary>
            /// Zero is the first member and also the value the PixelFormat getter returns when no
            /// format is stored. An absent format and an explicit YUV420P therefore read the same,
            /// and only PixelFormatSpecified tells them apart.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P", Value=0)]
            PIX_FMT_YUV420P = 0,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUYV422", Value=1)]
            PIX_FMT_YUYV422 = 1,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB24", Value=2)]
            PIX_FMT_RGB24 = 2,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR24", Value=3)]
            PIX_FMT_BGR24 = 3,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P", Value=4)]
            PIX_FMT_YUV422P = 4,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P", Value=5)]
            PIX_FMT_YUV444P = 5,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV410P", Value=6)]
            PIX_FMT_YUV410P = 6,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV411P", Value=7)]
            PIX_FMT_YUV411P = 7,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAY8", Value=8)]
            PIX_FMT_GRAY8 = 8,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_MONOWHITE", Value=9)]
            PIX_FMT_MONOWHITE = 9,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_MONOBLACK", Value=10)]
            PIX_FMT_MONOBLACK = 10,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_PAL8", Value=11)]
            PIX_FMT_PAL8 = 11,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVJ420P", Value=12)]
            PIX_FMT_YUVJ420P = 12,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVJ422P", Value=13)]
            PIX_FMT_YUVJ422P = 13,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVJ444P", Value=14)]
            PIX_FMT_YUVJ444P = 14,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_XVMC_MPEG2_MC", Value=15)]
            PIX_FMT_XVMC_MPEG2_MC = 15,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_XVMC_MPEG2_IDCT", Value=16)]
            PIX_FMT_XVMC_MPEG2_IDCT = 16,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_UYVY422", Value=17)]
            PIX_FMT_UYVY422 = 17,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_UYYVYY411", Value=18)]
            PIX_FMT_UYYVYY411 = 18,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR8", Value=19)]
            PIX_FMT_BGR8 = 19,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR4", Value=20)]
            PIX_FMT_BGR4 = 20,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR4_BYTE", Value=21)]
            PIX_FMT_BGR4_BYTE = 21,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB8", Value=22)]
            PIX_FMT_RGB8 = 22,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB4", Value=23)]
            PIX_FMT_RGB4 = 23,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB4_BYTE", Value=24)]
            PIX_FMT_RGB4_BYTE = 24,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_NV12", Value=25)]
            PIX_FMT_NV12 = 25,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_NV21", Value=26)]
            PIX_FMT_NV21 = 26,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_ARGB", Value=27)]
            PIX_FMT_ARGB = 27,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGBA", Value=28)]
            PIX_FMT_RGBA = 28,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_ABGR", Value=29)]
            PIX_FMT_ABGR = 29,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGRA", Value=30)]
            PIX_FMT_BGRA = 30,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAY16BE", Value=31)]
            PIX_FMT_GRAY16BE = 31,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAY16LE", Value=32)]
            PIX_FMT_GRAY16LE = 32,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV440P", Value=33)]
            PIX_FMT_YUV440P = 33,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVJ440P", Value=34)]
            PIX_FMT_YUVJ440P = 34,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA420P", Value=35)]
            PIX_FMT_YUVA420P = 35,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VDPAU_H264", Value=36)]
            PIX_FMT_VDPAU_H264 = 36,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VDPAU_MPEG1", Value=37)]
            PIX_FMT_VDPAU_MPEG1 = 37,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VDPAU_MPEG2", Value=38)]
            PIX_FMT_VDPAU_MPEG2 = 38,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VDPAU_WMV3", Value=39)]
            PIX_FMT_VDPAU_WMV3 = 39,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VDPAU_VC1", Value=40)]
            PIX_FMT_VDPAU_VC1 = 40,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB48BE", Value=41)]
            PIX_FMT_RGB48BE = 41,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB48LE", Value=42)]
            PIX_FMT_RGB48LE = 42,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB565BE", Value=43)]
            PIX_FMT_RGB565BE = 43,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB565LE", Value=44)]
            PIX_FMT_RGB565LE = 44,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB555BE", Value=45)]
            PIX_FMT_RGB555BE = 45,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB555LE", Value=46)]
            PIX_FMT_RGB555LE = 46,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR565BE", Value=47)]
            PIX_FMT_BGR565BE = 47,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR565LE", Value=48)]
            PIX_FMT_BGR565LE = 48,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR555BE", Value=49)]
            PIX_FMT_BGR555BE = 49,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR555LE", Value=50)]
            PIX_FMT_BGR555LE = 50,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VAAPI_MOCO", Value=51)]
            PIX_FMT_VAAPI_MOCO = 51,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VAAPI_IDCT", Value=52)]
            PIX_FMT_VAAPI_IDCT = 52,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VAAPI_VLD", Value=53)]
            PIX_FMT_VAAPI_VLD = 53,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P16LE", Value=54)]
            PIX_FMT_YUV420P16LE = 54,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P16BE", Value=55)]
            PIX_FMT_YUV420P16BE = 55,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P16LE", Value=56)]
            PIX_FMT_YUV422P16LE = 56,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P16BE", Value=57)]
            PIX_FMT_YUV422P16BE = 57,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P16LE", Value=58)]
            PIX_FMT_YUV444P16LE = 58,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P16BE", Value=59)]
            PIX_FMT_YUV444P16BE = 59,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VDPAU_MPEG4", Value=60)]
            PIX_FMT_VDPAU_MPEG4 = 60,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_DXVA2_VLD", Value=61)]
            PIX_FMT_DXVA2_VLD = 61,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB444LE", Value=62)]
            PIX_FMT_RGB444LE = 62,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB444BE", Value=63)]
            PIX_FMT_RGB444BE = 63,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR444LE", Value=64)]
            PIX_FMT_BGR444LE = 64,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR444BE", Value=65)]
            PIX_FMT_BGR444BE = 65,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAY8A", Value=66)]
            PIX_FMT_GRAY8A = 66,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR48BE", Value=67)]
            PIX_FMT_BGR48BE = 67,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR48LE", Value=68)]
            PIX_FMT_BGR48LE = 68,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P9BE", Value=69)]
            PIX_FMT_YUV420P9BE = 69,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P9LE", Value=70)]
            PIX_FMT_YUV420P9LE = 70,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P10BE", Value=71)]
            PIX_FMT_YUV420P10BE = 71,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P10LE", Value=72)]
            PIX_FMT_YUV420P10LE = 72,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P10BE", Value=73)]
            PIX_FMT_YUV422P10BE = 73,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P10LE", Value=74)]
            PIX_FMT_YUV422P10LE = 74,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P9BE", Value=75)]
            PIX_FMT_YUV444P9BE = 75,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P9LE", Value=76)]
            PIX_FMT_YUV444P9LE = 76,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P10BE", Value=77)]
            PIX_FMT_YUV444P10BE = 77,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P10LE", Value=78)]
            PIX_FMT_YUV444P10LE = 78,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P9BE", Value=79)]
            PIX_FMT_YUV422P9BE = 79,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P9LE", Value=80)]
            PIX_FMT_YUV422P9LE = 80,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VDA_VLD", Value=81)]
            PIX_FMT_VDA_VLD = 81,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP", Value=82)]
            PIX_FMT_GBRP = 82,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP9BE", Value=83)]
            PIX_FMT_GBRP9BE = 83,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP9LE", Value=84)]
            PIX_FMT_GBRP9LE = 84,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP10BE", Value=85)]
            PIX_FMT_GBRP10BE = 85,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP10LE", Value=86)]
            PIX_FMT_GBRP10LE = 86,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP16BE", Value=87)]
            PIX_FMT_GBRP16BE = 87,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP16LE", Value=88)]
            PIX_FMT_GBRP16LE = 88,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA422P_LIBAV", Value=89)]
            PIX_FMT_YUVA422P_LIBAV = 89,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA444P_LIBAV", Value=90)]
            PIX_FMT_YUVA444P_LIBAV = 90,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA420P9BE", Value=91)]
            PIX_FMT_YUVA420P9BE = 91,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA420P9LE", Value=92)]
            PIX_FMT_YUVA420P9LE = 92,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA422P9BE", Value=93)]
            PIX_FMT_YUVA422P9BE = 93,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA422P9LE", Value=94)]
            PIX_FMT_YUVA422P9LE = 94,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA444P9BE", Value=95)]
            PIX_FMT_YUVA444P9BE = 95,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA444P9LE", Value=96)]
            PIX_FMT_YUVA444P9LE = 96,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA420P10BE", Value=97)]
            PIX_FMT_YUVA420P10BE = 97,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA420P10LE", Value=98)]
            PIX_FMT_YUVA420P10LE = 98,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA422P10BE", Value=99)]
            PIX_FMT_YUVA422P10BE = 99,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA422P10LE", Value=100)]
            PIX_FMT_YUVA422P10LE = 100,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA444P10BE", Value=101)]
            PIX_FMT_YUVA444P10BE = 101,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA444P10LE", Value=102)]
            PIX_FMT_YUVA444P10LE = 102,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA420P16BE", Value=103)]
            PIX_FMT_YUVA420P16BE = 103,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA420P16LE", Value=104)]
            PIX_FMT_YUVA420P16LE = 104,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA422P16BE", Value=105)]
            PIX_FMT_YUVA422P16BE = 105,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA422P16LE", Value=106)]
            PIX_FMT_YUVA422P16LE = 106,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA444P16BE", Value=107)]
            PIX_FMT_YUVA444P16BE = 107,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA444P16LE", Value=108)]
            PIX_FMT_YUVA444P16LE = 108,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_VDPAU", Value=109)]
            PIX_FMT_VDPAU = 109,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_XYZ12LE", Value=110)]
            PIX_FMT_XYZ12LE = 110,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_XYZ12BE", Value=111)]
            PIX_FMT_XYZ12BE = 111,
            
            /// <summary>
            /// The numbering is not contiguous: it jumps from 111 to 168 here, and later from 171
            /// to 183 and from 186 to 291. Code that walks the range or casts an integer must
            /// expect values with no named member; C# allows such casts and the result simply has
            /// no name.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAY12LE", Value=168)]
            PIX_FMT_GRAY12LE = 168,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAY12BE", Value=169)]
            PIX_FMT_GRAY12BE = 169,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAY10BE", Value=170)]
            PIX_FMT_GRAY10BE = 170,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAY10LE", Value=171)]
            PIX_FMT_GRAY10LE = 171,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAY14BE", Value=183)]
            PIX_FMT_GRAY14BE = 183,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAY14LE", Value=184)]
            PIX_FMT_GRAY14LE = 184,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAYF32BE", Value=185)]
            PIX_FMT_GRAYF32BE = 185,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GRAYF32LE", Value=186)]
            PIX_FMT_GRAYF32LE = 186,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGBA64BE", Value=291)]
            PIX_FMT_RGBA64BE = 291,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGBA64LE", Value=292)]
            PIX_FMT_RGBA64LE = 292,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGRA64BE", Value=293)]
            PIX_FMT_BGRA64BE = 293,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGRA64LE", Value=294)]
            PIX_FMT_BGRA64LE = 294,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_0RGB", Value=295)]
            PIX_FMT_0RGB = 295,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_RGB0", Value=296)]
            PIX_FMT_RGB0 = 296,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_0BGR", Value=297)]
            PIX_FMT_0BGR = 297,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BGR0", Value=298)]
            PIX_FMT_BGR0 = 298,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA444P", Value=299)]
            PIX_FMT_YUVA444P = 299,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVA422P", Value=300)]
            PIX_FMT_YUVA422P = 300,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P12BE", Value=301)]
            PIX_FMT_YUV420P12BE = 301,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P12LE", Value=302)]
            PIX_FMT_YUV420P12LE = 302,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P14BE", Value=303)]
            PIX_FMT_YUV420P14BE = 303,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV420P14LE", Value=304)]
            PIX_FMT_YUV420P14LE = 304,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P12BE", Value=305)]
            PIX_FMT_YUV422P12BE = 305,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P12LE", Value=306)]
            PIX_FMT_YUV422P12LE = 306,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P14BE", Value=307)]
            PIX_FMT_YUV422P14BE = 307,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV422P14LE", Value=308)]
            PIX_FMT_YUV422P14LE = 308,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P12BE", Value=309)]
            PIX_FMT_YUV444P12BE = 309,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P12LE", Value=310)]
            PIX_FMT_YUV444P12LE = 310,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P14BE", Value=311)]
            PIX_FMT_YUV444P14BE = 311,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUV444P14LE", Value=312)]
            PIX_FMT_YUV444P14LE = 312,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP12BE", Value=313)]
            PIX_FMT_GBRP12BE = 313,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP12LE", Value=314)]
            PIX_FMT_GBRP12LE = 314,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP14BE", Value=315)]
            PIX_FMT_GBRP14BE = 315,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRP14LE", Value=316)]
            PIX_FMT_GBRP14LE = 316,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRAP", Value=317)]
            PIX_FMT_GBRAP = 317,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRAP16BE", Value=318)]
            PIX_FMT_GBRAP16BE = 318,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_GBRAP16LE", Value=319)]
            PIX_FMT_GBRAP16LE = 319,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_YUVJ411P", Value=320)]
            PIX_FMT_YUVJ411P = 320,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_BGGR8", Value=321)]
            PIX_FMT_BAYER_BGGR8 = 321,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_RGGB8", Value=322)]
            PIX_FMT_BAYER_RGGB8 = 322,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_GBRG8", Value=323)]
            PIX_FMT_BAYER_GBRG8 = 323,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_GRBG8", Value=324)]
            PIX_FMT_BAYER_GRBG8 = 324,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_BGGR16LE", Value=325)]
            PIX_FMT_BAYER_BGGR16LE = 325,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_BGGR16BE", Value=326)]
            PIX_FMT_BAYER_BGGR16BE = 326,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_RGGB16LE", Value=327)]
            PIX_FMT_BAYER_RGGB16LE = 327,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_RGGB16BE", Value=328)]
            PIX_FMT_BAYER_RGGB16BE = 328,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_GBRG16LE", Value=329)]
            PIX_FMT_BAYER_GBRG16LE = 329,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_GBRG16BE", Value=330)]
            PIX_FMT_BAYER_GBRG16BE = 330,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_GRBG16LE", Value=331)]
            PIX_FMT_BAYER_GRBG16LE = 331,
            
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_BAYER_GRBG16BE", Value=332)]
            PIX_FMT_BAYER_GRBG16BE = 332,
            
            /// <summary>
            /// This is the largest value defined. The serializer treats it as an ordinary member
            /// and writes it like any other format when it is assigned.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_NB", Value=333)]
            PIX_FMT_NB = 333,
            
            /// <summary>
            /// The only negative member. Under the TwosComplement format a negative value is
            /// written as a sign-extended varint, which takes ten bytes on the wire, against one
            /// byte for values 0 to 127.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name="PIX_FMT_NONE", Value=-1)]
            PIX_FMT_NONE = -1,
        }
        
        /// <summary>
        /// Leaves every optional field null, the image list empty and the extension object unset,
        /// so a new instance serializes to an empty message until members are assigned.
        /// </summary>
        public VideoCodecProperties() {
        }
        
        /// <summary>
        /// Field 301 is above 15, so its tag needs two bytes: 301 × 8 + 0 = 2408, written as the
        /// varint bytes E8 12, followed by the enum's own varint value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(301, IsRequired=false, Name="PixelFormat", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public VideoCodecProperties.PixelFormatType PixelFormat {
            get {
                // A missing format falls back to YUV420P (0) rather than throwing. Assigning any
                // value, including YUV420P itself, stores it and marks the field present.
                return this._PixelFormat ?? VideoCodecProperties.PixelFormatType.PIX_FMT_YUV420P;
            }
            set {
                this._PixelFormat = value;
            }
        }
        /// <summary>
        /// XmlIgnore keeps this flag out of XML output, while XmlSerializer still uses the
        /// XxxSpecified naming pattern to decide whether to emit PixelFormat. Browsable(false)
        /// hides the flag from designers and property grids.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.ComponentModel.Browsable(false)]
        public bool PixelFormatSpecified {
            get {
                // True only once a value has been stored, either through the setter or by
                // deserializing field 301.
                return this._PixelFormat != null;
            }
            set {
                // Acts only when the requested state differs from the current one, that is, true
                // on an absent field or false on a present one. In the other two cases the stored
                // value is left untouched.
                if (value == (this._PixelFormat == null)) {
                    // Turning presence on stores the getter's current result, which for an absent
                    // field is the YUV420P fallback; turning it off nulls the field. For example,
                    // with no format stored, PixelFormatSpecified = true stores YUV420P, and field
                    // 301 is then written with value 0.
                    this._PixelFormat = value ? this.PixelFormat : default(VideoCodecProperties.PixelFormatType?);
                }
            }
        }
        /// <summary>
        /// protobuf-net and System.ComponentModel find this method by name through reflection.
        /// Returning false makes the serializer omit field 301 entirely.
        /// </summary>
        private bool ShouldSerializePixelFormat() {
            return this.PixelFormatSpecified;
        }
        /// <summary>
        /// Clears the stored value through the Specified setter. After this call the getter returns
        /// the fallback and nothing is serialized for the field.
        /// </summary>
        private void ResetPixelFormat() {
            this.PixelFormatSpecified = false;
        }
        
        /// <summary>
        /// Stored as an unsigned varint, where 0 to 127 take one byte. For example, 1920 (15 × 128
        /// + 0) takes two bytes, 80 0F, and the tag for field 302 is 2416, written as F0 12.
        /// </summary>
        [global::ProtoBuf.ProtoMember(302, IsRequired=false, Name="Width", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Width {
            get {
                // An absent width reads as 0, the same as an explicit 0. Code that must tell "no
                // width" from a zero width has to check WidthSpecified.
                return this._Width ?? default(uint);
            }
            set {
                this._Width = value;
            }
        }
        /// <summary>
        /// The flag is derived from _Width rather than kept as a separate boolean, so it can never
        /// disagree with the stored value.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.ComponentModel.Browsable(false)]
        public bool WidthSpecified {
            get {
                return this._Width != null;
            }
            set {
                // Example: with Width = 640 stored, WidthSpecified = false nulls the field, Width
                // then reads 0 and field 302 is skipped. Setting WidthSpecified = true on an
                // absent width stores 0, which is then written.
                if (value == (this._Width == null)) {
                    this._Width = value ? this.Width : default(uint?);
                }
            }
        }
        /// <summary>
        /// The serializer consults this before writing field 302. An explicitly stored 0 is still
        /// written, because only null counts as absent.
        /// </summary>
        private bool ShouldSerializeWidth() {
            return this.WidthSpecified;
        }
        /// <summary>
        /// After this call Width reads 0 and WidthSpecified is false.
        /// </summary>
        private void ResetWidth() {
            this.WidthSpecified = false;
        }
        
        /// <summary>
        /// Field 303 uses the same unsigned varint encoding as Width. Nothing in this class ties
        /// Height to Width or to the coded sizes, so each one is present or absent on its own.
        /// </summary>
        [global::ProtoBuf.ProtoMember(303, IsRequired=false, Name="Height", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Height {
            get {
                return this._Height ?? default(uint);
            }
            set {
                this._Height = value;
            }
        }
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.ComponentModel.Browsable(false)]
        public bool HeightSpecified {
            get {
                return this._Height != null;
            }
            set {
                // Setting HeightSpecified = true when Height is already stored does nothing. An
                // existing value such as 1080 is kept rather than reset to 0.
                if (value == (this._Height == null)) {
                    this._Height = value ? this.Height : default(uint?);
                }
            }
        }
        /// <summary>
        /// These helpers are private and serializers reach them only by name. Renaming the helper
        /// or its property without the other silently stops the field from being skipped when
        /// absent.
        /// </summary>
        private bool ShouldSerializeHeight() {
            return this.HeightSpecified;
        }
        private void ResetHeight() {
            this.HeightSpecified = false;
        }
        
        /// <summary>
        /// Uses the Default format, which for a bool is a one-byte varint holding 0 or 1, under
        /// field 304.
        /// </summary>
        [global::ProtoBuf.ProtoMember(304, IsRequired=false, Name="IsKeyFrame", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public bool IsKeyFrame {
            get {
                // An absent flag reads as false. A frame whose flag was never set therefore looks
                // like a non-key frame unless IsKeyFrameSpecified is checked.
                return this._IsKeyFrame ?? default(bool);
            }
            set {
                this._IsKeyFrame = value;
            }
        }
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.ComponentModel.Browsable(false)]
        public bool IsKeyFrameSpecified {
            get {
                return this._IsKeyFrame != null;
            }
            set {
                // Setting IsKeyFrameSpecified = true on an absent flag stores false. That false is
                // then written to the wire as an explicit 0 rather than omitted.
                if (value == (this._IsKeyFrame == null)) {
                    this._IsKeyFrame = value ? this.IsKeyFrame : default(bool?);
                }
            }
        }
        private bool ShouldSerializeIsKeyFrame() {
            return this.IsKeyFrameSpecified;
        }
        private void ResetIsKeyFrame() {
            this.IsKeyFrameSpecified = false;
        }
        
        /// <summary>
        /// Field 305 keeps its own presence state, so a message can carry CodedWidth without Width,
        /// or the reverse. Nothing here compares the two values.
        /// </summary>
        [global::ProtoBuf.ProtoMember(305, IsRequired=false, Name="CodedWidth", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public uint CodedWidth {
            get {
                return this._CodedWidth ?? default(uint);
            }
            set {
                this._CodedWidth = value;
            }
        }
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.ComponentModel.Browsable(false)]
        public bool CodedWidthSpecified {
            get {
                return this._CodedWidth != null;
            }
            set {
                // Same toggle rule as the other flags: only a change of presence alters
                // _CodedWidth, and turning presence on records 0.
                if (value == (this._CodedWidth == null)) {
                    this._CodedWidth = value ? this.CodedWidth : default(uint?);
                }
            }
        }
        private bool ShouldSerializeCodedWidth() {
            return this.CodedWidthSpecified;
        }
        private void ResetCodedWidth() {
            this.CodedWidthSpecified = false;
        }
        
        /// <summary>
        /// Field 306 pairs by name with CodedWidth but is stored and serialized separately. A
        /// reader may therefore find one of them present and the other absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(306, IsRequired=false, Name="CodedHeight", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public uint CodedHeight {
            get {
                return this._CodedHeight ?? default(uint);
            }
            set {
                this._CodedHeight = value;
            }
        }
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.ComponentModel.Browsable(false)]
        public bool CodedHeightSpecified {
            get {
                return this._CodedHeight != null;
            }
            set {
                if (value == (this._CodedHeight == null)) {
                    this._CodedHeight = value ? this.CodedHeight : default(uint?);
                }
            }
        }
        private bool ShouldSerializeCodedHeight() {
            return this.CodedHeightSpecified;
        }
        private void ResetCodedHeight() {
            this.CodedHeightSpecified = false;
        }
        
        /// <summary>
        /// There is no IsRequired flag because a repeated field has no presence state. An empty
        /// list writes nothing, and reading a message without field 307 leaves the list empty. Each
        /// element is written as its own field 307 entry.
        /// </summary>
        [global::ProtoBuf.ProtoMember(307, Name="MultiImage", DataFormat=global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<Telviren.SDK.ProtocolBuffers.Data.ImageArray> MultiImage {
            get {
                // Returns the live list, not a copy, so changes made through this reference change
                // what is serialized. Deserializing into an existing instance adds the items read
                // to whatever the list already holds.
                return this._MultiImage;
            }
        }
        
        /// <summary>
        /// protobuf-net orders output by field number, so 308 follows the list's 307 whatever the
        /// declaration order. The value is an unsigned varint like the size fields.
        /// </summary>
        [global::ProtoBuf.ProtoMember(308, IsRequired=false, Name="LineStride", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public uint LineStride {
            get {
                // An absent stride reads as 0. A stored 0 can be told apart only through
                // LineStrideSpecified.
                return this._LineStride ?? default(uint);
            }
            set {
                this._LineStride = value;
            }
        }
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.ComponentModel.Browsable(false)]
        public bool LineStrideSpecified {
            get {
                return this._LineStride != null;
            }
            set {
                // ResetLineStride below reaches this branch with value false. It nulls the field
                // only if something was stored, and otherwise leaves it as it is.
                if (value == (this._LineStride == null)) {
                    this._LineStride = value ? this.LineStride : default(uint?);
                }
            }
        }
        private bool ShouldSerializeLineStride() {
            return this.LineStrideSpecified;
        }
        /// <summary>
        /// Resetting an absent LineStride does nothing, since the Specified setter sees no change
        /// in presence.
        /// </summary>
        private void ResetLineStride() {
            this.LineStrideSpecified = false;
        }
        /// <summary>
        /// Stays null until protobuf-net meets fields this contract does not declare, or until an
        /// extension is requested with createIfMissing set. It then holds those extra fields so
        /// they can be written back out.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Declared as an explicit interface implementation, so the method is reachable only
        /// through an IExtensible reference, as protobuf-net calls it. It is not part of the
        /// class's public surface.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
            // Passes the field by reference so the helper can create the extension object and
            // store it in place when createIfMissing is true. With false it returns the current
            // value, which may be null.
            return global::ProtoBuf.Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
