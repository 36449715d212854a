using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Encoding.LibJpegTurbo
{
	/// <summary>
	/// Plain holder of codec settings. Every property is a settable field with no validation, and
	/// every constructor starts the coded size equal to the display size.
	/// </summary>
	public class EncodedJpegVideoCodec : IVideoCodec, IDisposable
	{
		private VideoCodecType _codec;

		private uint _codedHeight;

		private uint _codedWidth;

		private uint _width;

		private uint _height;

		private PixelFormatType _pixelFormat;

		//
		// Summary:
		//     Creates a new JPEG based video codec object with a given width and height.
		//
		// Parameters:
		//   width:
		//     The width
		//
		//   height:
		//     The height
		public EncodedJpegVideoCodec(uint width, uint height)
		{
			// This constructor always assumes raw JPEG coding with YCbCr 4:2:0 pixels.
			_codec = VideoCodecType.RawJpegCoded;
			_codedHeight = height;
			_codedWidth = width;
			_width = width;
			_height = height;
			_pixelFormat = PixelFormatType.YCbCr420;
		}

		//
		// Summary:
		//     Creates a new JPEG based video codec object with a given width and height, pixel
		//     format, and codec type.
		//
		// Parameters:
		//   codec:
		//     The codec type
		//
		//   pfm:
		//     The pixel format.
		//
		//   width:
		//     The width.
		//
		//   height:
		//     The height.
		public EncodedJpegVideoCodec(VideoCodecType codec, PixelFormatType pfm, uint width, uint height)
		{
			_codec = codec;
			// The coded size is copied from the given size. Set CodedWidth and CodedHeight
			// afterwards if they differ.
			_codedHeight = height;
			_codedWidth = width;
			_width = width;
			_height = height;
			_pixelFormat = pfm;
		}

		//
		// Summary:
		//     Creates a new JPEG based video codec object without a codec type, pixel format
		//     or size.
		public EncodedJpegVideoCodec()
		{
			// All fields start at Null or zero, so a default codec reports no type, format or size
			// until its properties are set.
			_codec = VideoCodecType.Null;
			_codedHeight = 0u;
			_codedWidth = 0u;
			_width = 0u;
			_height = 0u;
			_pixelFormat = PixelFormatType.Null;
		}

		//
		// Summary:
		//     Compares this video codec with another one. This implementation never reports
		//     equality.
		//
		// Parameters:
		//   other:
		//     The other video codec for comparison.
		//
		// Returns:
		//     Always false.
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(IVideoCodec other)
		{
			// Any comparison returns false, even against the same instance, so this type cannot be
			// used to detect an unchanged codec.
			return false;
		}

		//
		// Summary:
		//     Gets or sets the type of video codec.
		public virtual VideoCodecType Codec
		{
			get
			{
				return _codec;
			}
			set
			{
				_codec = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the encoded height of the data from this codec.
		public virtual uint CodedHeight
		{
			get
			{
				return _codedHeight;
			}
			set
			{
				_codedHeight = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the encoded width of the data from this codec.
		public virtual uint CodedWidth
		{
			get
			{
				return _codedWidth;
			}
			set
			{
				_codedWidth = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the height of the stream for this codec.
		public virtual uint Height
		{
			get
			{
				return _height;
			}
			set
			{
				_height = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the width of the stream for this codec.
		public virtual uint Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the pixel format for this codec.
		public virtual PixelFormatType PixelFormat
		{
			get
			{
				return _pixelFormat;
			}
			set
			{
				_pixelFormat = value;
			}
		}

		/// <summary>
		/// Holds no resources, so Dispose only suppresses finalization.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
