using System;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Interfaces.Messages.Types;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Builds messages, their data and coordinates, ready to be written to a recording.
    /// </summary>
    public interface IMessageFactory
    {
        IMessage GetMessage();

        IMessage GetMessage(string sourceId);

        IRational GetRational(uint numerator, uint denominator);

        IAudioCodec GetAudioCodec(AudioCodecType codec, uint channels, uint samplerate);

        IAudio GetAudio(string Id, byte[] data, IRational timebase, IAudioCodec codec);

        IVideoCodec GetVideoCodec(VideoCodecType codec, PixelFormatType pixelformat, uint width, uint height, uint codedWidth, uint codedHeight);

        ILadybugVideoCodec GetVideoCodec(int dataformat, bool stippled, int stippledFormat, int resolution, uint colums, uint rows, uint fullcols, uint fullrows, ILadybugImageBorder border, ILadybugImageInfo info);

        IVideo GetVideo(string id, byte[] data, IRational timebase, bool keyframe, IVideoCodec videoCodec);

        ICoordinate GetUTCTimeCoordinate(DateTime time);

        ICoordinate GetPtsTimeCoordinate(bool systemCoordinate, ulong stamp);

        ICoordinate GetTriggerTimeCoordinate(bool systemCoordinate, ulong trigger);

        ICoordinate GetCycleTimeCoordinate(bool systemCoordinate, ulong stamp, ulong cycleLength);

        /// <summary>
        /// Returns false, adding nothing, when the data or the coordinate is missing.
        /// </summary>
        bool AddCoordinateToData(IData data, ICoordinate coordinate);

        /// <summary>
        /// Returns false, adding nothing, when the data or the id is missing.
        /// </summary>
        bool AddStreamIndicesToData(IData data, string id);
    }
}
