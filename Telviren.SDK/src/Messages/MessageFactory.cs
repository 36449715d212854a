/*
 * Builds message-model objects and attaches them to one another. Each Get method forwards its
 * arguments unchanged to a constructor and returns the new object as its interface, so every call
 * gives a fresh instance and the factory keeps no state. The Add methods then link existing
 * objects: coordinates and stream ids go onto data, and data and coordinates go onto a message. A
 * caller typically builds a codec first, passes it to GetVideo or GetAudio, attaches coordinates
 * to that data, and finally adds the data to a message.
 */
namespace Telviren.SDK.Messages
{
    #region using directives

    using System;

    using Telviren.SDK.Decoding.Codecs;
    using Telviren.SDK.Decoding.Interfaces.Media;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Messages;
    using Telviren.SDK.Interfaces.Messages.Commands;
    using Telviren.SDK.Interfaces.Messages.Coordinates;
    using Telviren.SDK.Interfaces.Messages.Data;
    using Telviren.SDK.Interfaces.Messages.Types;
    using Telviren.SDK.Messages.Coordinates;
    using Telviren.SDK.Messages.Data;
    using Telviren.SDK.Messages.Media;
    using Telviren.SDK.Messages.Types;
    using Telviren.SDK.ProtocolBuffers;
    using Telviren.SDK.ProtocolBuffers.Commands;
    using Telviren.SDK.ProtocolBuffers.Coordinates;

    #endregion

    /// <summary>
    /// Builds message-model objects for callers, and attaches data and coordinates to them.
    /// </summary>
    public class MessageFactory : IMessageFactory
    {
        #region Implementation of IMessageFactory

        public IMessage GetMessage()
        {
            return new Message();
        }

        /// <summary>
        /// The source id is passed straight to the Message constructor, with no null or empty check
        /// here.
        /// </summary>
        public IMessage GetMessage(string sourceId)
        {
            return new Message(sourceId);
        }

        public IRational GetRational(uint numerator, uint denominator)
        {
            // The denominator is not checked here, so GetRational(1, 0) still reaches the Rational
            // constructor, which alone decides what a zero denominator means.
            return new Rational(numerator, denominator);
        }

        public IAudioCodec GetAudioCodec(AudioCodecType codec, uint channels, uint samplerate)
        {
            return new AudioCodec(codec, channels, samplerate);
        }

        public IAudio GetAudio(string Id, byte[] data, IRational timebase, IAudioCodec codec)
        {
            return new Audio(Id, data, timebase, codec);
        }

        public IVideoCodec GetVideoCodec(VideoCodecType codec, PixelFormatType pixelformat, uint width, uint height, uint codedWidth, uint codedHeight)
        {
            // Coded sizes are separate from display sizes; the Ladybug overload below puts its
            // full column and row counts into these coded positions.
            return new Media.VideoCodec(codec, pixelformat, width, height, codedWidth, codedHeight);
        }


        /// <summary>
        /// Overload that builds a Ladybug codec; stippledFormat is cast to the enum unchecked.
        /// </summary>
        public ILadybugVideoCodec GetVideoCodec(int dataformat, bool stippled, int stippledFormat, int resolution, uint colums, uint rows, uint fullcols, uint fullrows, ILadybugImageBorder border, ILadybugImageInfo info)
        {
            // A null border or info is stored as given, so Border or ImageInfo then returns null,
            // because the codec constructor overwrites its default objects with these arguments.
            return new LadybugVideoCodec(dataformat, stippled, stippledFormat, resolution, colums, rows, fullcols, fullrows, border, info);
        }

        public IVideo GetVideo(string id, byte[] data, IRational timebase, bool keyframe, IVideoCodec videoCodec)
        {
            // Video stores the codec object it is given rather than building its own, so frames
            // made from one codec instance share it.
            return new Video(id, data, timebase, keyframe, videoCodec);
        }

        public ICoordinate GetUTCTimeCoordinate(DateTime time)
        {
            // The DateTime is forwarded as given, with no conversion of its Kind to UTC at this
            // point.
            return new UTCTimeCoordinate(time);
        }

        public ICoordinate GetPtsTimeCoordinate(bool systemCoordinate, ulong stamp)
        {
            return new PtsTimeCoordinate(systemCoordinate, stamp);
        }

        public ICoordinate GetTriggerTimeCoordinate(bool systemCoordinate, ulong trigger)
        {
            return new TriggerTimeCoordinate(systemCoordinate, trigger);
        }

        public ICoordinate GetCycleTimeCoordinate(bool systemCoordinate, ulong stamp, ulong cycleLength)
        {
            // The stamp and the cycle length are forwarded in this order, so swapping the two
            // arguments compiles but yields a different coordinate.
            return new CycleTimeCoordinate(systemCoordinate, stamp, cycleLength);
        }

        /// <summary>
        /// Returns false, with nothing added, when the data, its coordinate list or the coordinate
        /// is null.
        /// </summary>
        public bool AddCoordinateToData(IData data, ICoordinate coordinate)
        {
            if (data != null && data.Coordinates != null && coordinate != null)
            {
                // The coordinate goes into the data's own list, so every holder of this data
                // object sees it.
                data.Coordinates.Add(coordinate);
                return true;
            }
            return false;
        }
        /// <summary>
        /// The guard checks the Coordinates list, not StreamIndices, so a null StreamIndices list
        /// still throws.
        /// </summary>
        public bool AddStreamIndicesToData(IData data, string id)
        {
            if (data != null && data.Coordinates != null && id != null)
            {
                data.StreamIndices.Add(id);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the message, its data list or the data is null.
        /// </summary>
        public bool AddDataToMessage(IMessage message, IData data)
        {
            if (message != null && message.Data != null && data != null)
            {
                // The message list receives the same data object, so coordinates added to that
                // data afterwards also appear through the message.
                message.Data.Add(data);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The guard tests message.Data, not message.Coordinates, before adding to Coordinates.
        /// </summary>
        public bool AddCoordinateToMessage(IMessage message, ICoordinate coordinate)
        {
            if (message != null && message.Data != null && coordinate != null)
            {
                message.Coordinates.Add(coordinate);
                return true;
            }
            return false;
        }

        #endregion
    }
}
