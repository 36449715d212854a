/*
 * Serves images, audio, raw objects and messages from a recording, by device name and offset. Each
 * call first gets the device's stream reader from a list shared under a lock. An existing reader
 * for the same name is reused; otherwise one is created and kept only if it is non-null, so a
 * device whose reader cannot be created is tried again on the next call. Dispose disposes every
 * kept reader. Reads for a device without a reader return empty results and a null message instead
 * of failing.
 */
using System.Collections.Generic;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    internal class ProtobufRecordingObjectReader :
        IRecordingObjectReader
    {
        private readonly IRecordingInfo _recordingInfo;
        private List<KeyValuePair<string, ProtobufDeviceStreamReader>> _streamsPerDevice = new List<KeyValuePair<string, ProtobufDeviceStreamReader>>();
        private object _streamsPerDeviceLock = new object();


        public ProtobufRecordingObjectReader(IRecordingInfo recordingInfo)
        {
            _recordingInfo = recordingInfo;
        }

        private ProtobufDeviceStreamReader GetStreamReaderForDevice(string device)
        {
            lock (_streamsPerDeviceLock)
            {
                // Linear search with case-sensitive string equality, so names that differ only in
                // case get separate readers.
                foreach (KeyValuePair<string, ProtobufDeviceStreamReader> pair in _streamsPerDevice)
                {
                    if (device == pair.Key)
                    {
                        return pair.Value;
                    }
                }

                var stream = ProtobufDeviceStreamReader.Create(_recordingInfo, device);
                if (stream != null)
                {
                    _streamsPerDevice.Add(new KeyValuePair<string, ProtobufDeviceStreamReader>(device, stream));
                }
                return stream;
            }
        }



        public void Dispose()
        {
            lock (_streamsPerDeviceLock)
            {
                foreach (KeyValuePair<string, ProtobufDeviceStreamReader> pair in _streamsPerDevice)
                {
                    pair.Value.Dispose();
                }
            }
        }

        public IEnumerable<IEncodedImage> FetchImages(string device,
            long offset)
        {
            IMessage message;
            return FetchImagesAndMessage(device, offset, out message);
        }

        public IEnumerable<IEncodedAudio> FetchAudio(string device,
            long offset)
        {
            IMessage message;
            return FetchAudioAndMessage(device, offset, out message);
        }

        /// <summary>
        /// The reader's result pairs the message, in Key, with the images, in Value.
        /// </summary>
        public IEnumerable<IEncodedImage> FetchImagesAndMessage(string device, long offset, out IMessage message)
        {
            ProtobufDeviceStreamReader reader = GetStreamReaderForDevice(device);
            if (reader != null)
            {
                var result = reader.GetImages(offset);
                message = result.Key;
                return result.Value;
            }
            message = null;
            return new List<IEncodedImage>();
        }

        public IEnumerable<IEncodedAudio> FetchAudioAndMessage(string device, long offset, out IMessage message)
        {
            ProtobufDeviceStreamReader reader = GetStreamReaderForDevice(device);
            if (reader != null)
            {
                var result = reader.GetAudio(offset);
                message = result.Key;
                return result.Value;
            }
            message = null;
            return new List<IEncodedAudio>();
        }

        /// <summary>
        /// This is an iterator: the reader is looked up only when the result is enumerated, and it
        /// yields at most one object.
        /// </summary>
        public IEnumerable<object> FetchRaw(string device, long offset)
        {
            ProtobufDeviceStreamReader reader = GetStreamReaderForDevice(device);

            if (reader != null)
            {
                yield return reader.GetRaw(offset);
            }

        }

        public BaseType FetchObject(IIndexFileEntry indexEntry)
        {
            ProtobufDeviceStreamReader reader = GetStreamReaderForDevice(indexEntry.Device);
            if (reader == null)
                return null;

            return reader.GetRaw(indexEntry.Offset);
        }

        public IMessage FetchMessage(string device, long offset)
        {
            ProtobufDeviceStreamReader reader = GetStreamReaderForDevice(device);
            if (reader == null)
                return null;
            // Converts the raw object read at the offset into a message through
            // MessageTransformFactory; an unknown device gives null.
            return MessageTransformFactory.TransformMessage(reader.GetRaw(offset));
        }
    }
}
