using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages.Attributes;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Interfaces.Messages.Types;

namespace Telviren.SDK.Encoding.LibJpegTurbo
{
	/// <summary>
	/// Message carrying one encoded JPEG frame. Properties store the given references as they are,
	/// with no copying or null checks.
	/// </summary>
	public class EncodedJpegImage : IVideo
	{
		private IList<IAttribute> _attributes;

		private IList<ICoordinate> _coordinates;

		private string _dataId;

		private IList<string> _streamIndices;

		private IRational _timebase;

		private byte[] _data;

		private bool _keyFrame;

		private IVideoCodec _videoCodec;

		public virtual IList<IAttribute> Attributes
		{
			get
			{
				return _attributes;
			}
			set
			{
				_attributes = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the data ID.
		public virtual string DataId
		{
			get
			{
				return _dataId;
			}
			set
			{
				_dataId = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the coordinates.
		public virtual IList<ICoordinate> Coordinates
		{
			get
			{
				return _coordinates;
			}
			set
			{
				_coordinates = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the set of stream indices that reference this data.
		public virtual IList<string> StreamIndices
		{
			get
			{
				return _streamIndices;
			}
			set
			{
				_streamIndices = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the timebase of this chunk of Data.
		public virtual IRational TimeBase
		{
			get
			{
				return _timebase;
			}
			set
			{
				_timebase = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the video data bytes.
		public virtual byte[] Data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
			}
		}

		//
		// Summary:
		//     Gets or sets a flag on whether this video data contains a key frame.
		public virtual bool KeyFrame
		{
			// Marshalled as a one-byte value across the native boundary.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _keyFrame;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_keyFrame = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the video codec for this data.
		public virtual IVideoCodec VideoCodec
		{
			get
			{
				return _videoCodec;
			}
			set
			{
				_videoCodec = value;
			}
		}

		//
		// Summary:
		//     Creates a new video data message with the given parameters.
		//
		// Parameters:
		//   attributes:
		//     The list of attributes to apply.
		//
		//   coordinates:
		//     The set of coordinates.
		//
		//   dataId:
		//     The data Id.
		//
		//   streamIndices:
		//     The set of stream indices.
		//
		//   timebase:
		//     The timebase.
		//
		//   data:
		//     The data bytes.
		//
		//   keyFrame:
		//     The flag if the frame is a key frame or not.
		//
		//   videoCodec:
		//     The video codec for this data.
		public EncodedJpegImage(IList<IAttribute> attributes, IList<ICoordinate> coordinates, string dataId, IList<string> streamIndices, IRational timebase, byte[] data, [MarshalAs(UnmanagedType.U1)] bool keyFrame, IVideoCodec videoCodec)
		{
			// Arguments are stored as given, so the caller's lists and byte array stay shared with
			// this object.
			_attributes = attributes;
			_coordinates = coordinates;
			_dataId = dataId;
			_streamIndices = streamIndices;
			_timebase = timebase;
			_data = data;
			_keyFrame = keyFrame;
			_videoCodec = videoCodec;
		}

		public EncodedJpegImage()
		{
			// Every collection starts empty rather than null, so callers can add to it directly.
			_attributes = new List<IAttribute>();
			_coordinates = new List<ICoordinate>();
			_dataId = "";
			_streamIndices = new List<string>();
			// TimeBase is the one member left null here, so readers need a null check.
			_timebase = null;
			// The frame starts with zero bytes, not null.
			_data = new byte[0];
			_keyFrame = false;
			// Placeholder codec whose type, format and size are all Null or zero.
			_videoCodec = new EncodedJpegVideoCodec();
		}

		/// <summary>
		/// Nothing is released here because the class only keeps managed references.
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
