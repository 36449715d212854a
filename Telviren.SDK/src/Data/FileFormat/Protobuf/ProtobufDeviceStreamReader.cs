/*
 * Reads length-prefixed protobuf BaseType messages from a device's ".dat" file in the recording
 * folder, seeking to the requested byte offset for every read. GetImages and GetAudio each
 * deserialize one message, turn it into an IMessage through MessageTransformFactory, keep the data
 * entries whose codec major type is MEDIA, and pass them to the image or audio factory. Because
 * each read seeks from the start of the stream, calls do not depend on where an earlier read left
 * the position. The reader owns one open file stream, and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Data;
using ProtoBuf;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    internal class ProtobufDeviceStreamReader : IDisposable
    {
        private readonly IRecordingInfo _recordingInfo;
        private string _device;
        private Stream _stream;

        /// <summary>
        /// Opens the file directly, so a missing file throws from this constructor; Create instead
        /// returns null on IOException.
        /// </summary>
        public ProtobufDeviceStreamReader(IRecordingInfo recordingInfo, string device) : this(recordingInfo, device, OpenStream(recordingInfo, device))
        {

        }
        private ProtobufDeviceStreamReader(IRecordingInfo recordingInfo, string device, Stream stream)
        {
            _recordingInfo = recordingInfo;
            _device = device;
            _stream = stream;
        }

        /// <summary>
        /// FileNotFoundException and DirectoryNotFoundException both derive from IOException, so a
        /// missing device file or folder makes this return null.
        /// </summary>
        public static ProtobufDeviceStreamReader Create(IRecordingInfo recordingInfo, string device) 
        {
            try
            {
                var stream = OpenStream(recordingInfo, device);
                return (stream != null) ? new ProtobufDeviceStreamReader(recordingInfo, device, stream) : null;
            } 
            catch (IOException){
                return null;
            }
        }

        private static FileStream OpenStream(IRecordingInfo recordingInfo, string device)
        {
            // For example, a recording path of "C:\rec" and device "cam1" open "C:\rec\cam1.dat".
            // The file is opened read-only, and FileShare.ReadWrite lets other handles keep
            // writing to it.
            return new FileStream(
                Path.Combine(recordingInfo.Path, device + ".dat"),
                FileMode.Open,
                FileAccess.Read,
                FileShare.ReadWrite);
        }

        public void Dispose()
        {
            _stream.Dispose();
        }

        /// <summary>
        /// The message is fully read here, but conversion to encoded images is deferred until the
        /// returned sequence is enumerated.
        /// </summary>
        internal KeyValuePair<IMessage, IEnumerable<IEncodedImage>> GetImages(long offset)
        {
            var base_message = GetMessage(offset);
            var message = MessageTransformFactory.TransformMessage(base_message);
            var imgDataEntries =
                base_message.Data.Where(
                    x => x.Metadata.Codec.MajorType == ProtocolBuffers.Data.Codec.CodecType.MEDIA);

            IEnumerable<IEncodedImage> images = GetEncodedImages(base_message, imgDataEntries);

            return new KeyValuePair<IMessage, IEnumerable<IEncodedImage>>(message, images);
        }

        /// <summary>
        /// Uses the same MEDIA filter as GetImages; the audio factory decides which entries become
        /// audio.
        /// </summary>
        internal KeyValuePair<IMessage, IEnumerable<IEncodedAudio>> GetAudio(long offset)
        {
            var base_message = GetMessage(offset);
            var message = MessageTransformFactory.TransformMessage(base_message);
            var dataEntries =
                base_message.Data.Where(
                    x => x.Metadata.Codec.MajorType == ProtocolBuffers.Data.Codec.CodecType.MEDIA);

            IEnumerable<IEncodedAudio> items = GetEncodedAudio(base_message, dataEntries);

            return new KeyValuePair<IMessage, IEnumerable<IEncodedAudio>>(message, items);
        }

        private BaseType GetMessage(long offset)
        {
            _stream.Seek(offset, SeekOrigin.Begin);
            int size;
            // Reads the 4-byte fixed32 prefix only to reject a zero-length message before full
            // deserialization.
            if (Serializer.TryReadLengthPrefix(_stream, PrefixStyle.Fixed32, out size))
            {
                if (size == 0)
                {
                    throw new InvalidDataException();
                }
            }
            _stream.Position -= 4; // Step back over the length prefix so it is read again below
            // For example, at offset 1000 the prefix check consumes bytes 1000–1003, the step back
            // returns to 1000, and this call reads the prefix and then that many bytes of body.
            return Serializer.DeserializeWithLengthPrefix<BaseType>(_stream, PrefixStyle.Fixed32);
        }

        internal BaseType GetRaw(long offset)
        {
            return GetMessage(offset);
        }

        private static IEnumerable<IEncodedImage> GetEncodedImages(BaseType baseMessage, IEnumerable<ProtocolBuffers.Data.Data> imageDataEntries)
        {
            foreach (var dataEntry in imageDataEntries)
            {
                // Returns null for entries whose codec is not VIDEO, and those entries are
                // skipped.
                var encodedImage = EncodedImageFactory.TransformToEncodedImage(dataEntry, baseMessage.Coordinates);
                if (encodedImage == null)
                {
                    continue;
                }

                // if no stream indices, use device -> stream index conversion dictionary 
                if (!encodedImage.StreamIndices.Any())
                {
                    // from device name to streaming indices
                    Utils.DeviceNameToStreamIndices.AddIndices(encodedImage, baseMessage.SourceId);
                }

                yield return encodedImage;
            }
        }

        private static IEnumerable<IEncodedAudio> GetEncodedAudio(BaseType baseMessage, IEnumerable<ProtocolBuffers.Data.Data> dataEntries)
        {
            foreach (var dataEntry in dataEntries)
            {
                var encodedAudio = EncodedAudioFactory.TransformToEncodedAudio(dataEntry, baseMessage.Coordinates);
                // Entries the audio factory returns as null are dropped, so the sequence can be
                // shorter than the MEDIA entries it was given.
                if (encodedAudio != null)
                {
                    yield return encodedAudio;
                }
            }
        }
    }
}
