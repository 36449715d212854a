/*
 * Carries one encoded video frame with a key-frame flag, an optional time base and the codec that
 * describes it. Callers either pass an IVideoCodec directly or pass the codec type, pixel format
 * and four dimensions, which are wrapped in a new VideoCodec.
 */
namespace Telviren.SDK.Messages.Data
{
	#region using directives


    using Telviren.SDK.Decoding.Interfaces.Media;
    using Telviren.SDK.Interfaces.Messages.Data;
    using Telviren.SDK.Interfaces.Messages.Types;
    using Telviren.SDK.Messages.Coordinates;
    using Telviren.SDK.Messages.Media;
    using Telviren.SDK.ProtocolBuffers;
    using Telviren.SDK.ProtocolBuffers.Coordinates;

    #endregion

    public class Video : Data, IVideo
    {
        /// <summary>
        /// Produces an empty frame: blank id, zero-length buffer, the shared VideoCodec.Empty
        /// instance, KeyFrame false, and no time base or coordinates.
        /// </summary>
        public Video()
        {
            DataId = "";
            Data = new byte[0];
            VideoCodec = Media.VideoCodec.Empty;
            Coordinates = null;
            TimeBase = null;
        }

		/// <summary>
		/// Same as the overload below, with a null time base.
		/// </summary>
		public Video(string id, byte[] data, bool keyframe, VideoCodecType videoCodec, PixelFormatType pixelformat, uint width, uint height, uint codedWidth, uint codedHeight) 
            : this(id, data, null, keyframe, videoCodec, pixelformat, width, height, codedWidth, codedHeight)
		{
		}

		public Video(string id, byte[] data, IRational timebase, bool keyframe, VideoCodecType videoCodec, PixelFormatType pixelformat, uint width, uint height, uint codedWidth, uint codedHeight)
		{
            DataId = id;
			Data = data;
			TimeBase = timebase;
			KeyFrame = keyframe;
			// A fresh codec object is built for each frame, so two such frames compare equal
			// through VideoCodec.Equals but are not the same reference.
			VideoCodec = new VideoCodec(videoCodec, pixelformat, width, height, codedWidth, codedHeight);
		}

        public Video(string id, byte[] data, IRational timebase, bool keyframe, IVideoCodec videoCodec)
        {
            DataId = id;
            Data = data;
            TimeBase = timebase;
            KeyFrame = keyframe;
            VideoCodec = videoCodec;
        }

        /// <summary>
        /// Leaves TimeBase null, unlike the overload that takes a time base.
        /// </summary>
        public Video(string id, byte[] data, bool keyframe, IVideoCodec videoCodec)
        {
            DataId = id;
            Data = data;
            KeyFrame = keyframe;
	        VideoCodec = videoCodec;
            Coordinates = null;
            TimeBase = null;
        }

	    public IVideoCodec VideoCodec { get; private set; }

        public bool KeyFrame { get; private set; }

        public byte[] Data { get; private set; }

        public virtual void Dispose()
		{
		}
	}
}
