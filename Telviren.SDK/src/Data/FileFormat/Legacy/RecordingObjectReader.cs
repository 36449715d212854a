/*
 * Serves recorded objects by sending each device request to a per-device stream reader, which is
 * created on first use and cached in a lock-guarded list keyed by device name. Image requests cast
 * the cached reader to DeviceStreamImageReader and fall back to an empty list with a null message
 * when the cast fails. Raw and object requests read from whichever reader the device has, at the
 * given offset. Dispose disposes each cached reader but leaves it in the list.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Data.FileFormat.Legacy
{
    public class RecordingObjectReader : IRecordingObjectReader
    {
        #region Class Members
        private readonly IRecordingInfo _recordingInfo;
        /// <summary>
        /// A linear list, not a dictionary; because lookup and insertion happen under the same
        /// lock, each device name is added at most once.
        /// </summary>
        private List<KeyValuePair<string, DeviceStreamReader>> _streamsPerDevice = new List<KeyValuePair<string, DeviceStreamReader>>();
        /// <summary>
        /// Guards only the lookup-or-create step in GetStreamReaderForDevice.
        /// </summary>
        private object _streamsPerDeviceLock = new object();

        #endregion


       #region Constructors

        public RecordingObjectReader(IRecordingInfo recordingInfo)
        {
            _recordingInfo = recordingInfo;
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Holds the lock while searching so concurrent callers see a consistent list; a reader
        /// created here is added to the list, so later calls for the same device reuse it.
        /// </summary>
        private DeviceStreamReader GetStreamReaderForDevice(string device)
        {
            lock (_streamsPerDeviceLock)
            {
                foreach (var pair in _streamsPerDevice)
                {
                    // String equality is ordinal and case-sensitive, so "Cam1" and "cam1" get
                    // separate readers.
                    if (device == pair.Key)
                    {
                        return pair.Value;
                    }
                }
                var readerForDevice = DeviceStreamReaderFactory.CreateStreamReader(_recordingInfo, device);
                _streamsPerDevice.Add(new KeyValuePair<string, DeviceStreamReader>(device, readerForDevice));
                return readerForDevice;
            }
        }

        #endregion

        #region IRecordingObjectReader Implementations

        public void Dispose()
        {
            foreach (var deviceStream in _streamsPerDevice)
            {
                deviceStream.Value.Dispose();
            }
        }

        /// <summary>
        /// The message produced by FetchImagesAndMessage is discarded here.
        /// </summary>
        public IEnumerable<IEncodedImage> FetchImages(string device, long offset)
        {
            IMessage dummy;
            return FetchImagesAndMessage(device, offset, out dummy);
        }

        public IEnumerable<IEncodedAudio> FetchAudio(string device, long offset)
        {
            IMessage dummy;
            return FetchAudioAndMessage(device, offset, out dummy);
        }

        public IEnumerable<IEncodedImage> FetchImagesAndMessage(string device, long offset, out IMessage message)
        {
            // The as-cast yields null both for non-image readers and for a null reader, and both
            // cases take the empty-result path below.
            var imageStreamReader = GetStreamReaderForDevice(device) as DeviceStreamImageReader;
            if (imageStreamReader != null)
            {
                return imageStreamReader.GetImages(offset, out message);
            }
            message = null;
            return new List<IEncodedImage>();
        }

        public IEnumerable<IEncodedAudio> FetchAudioAndMessage(string device, long offset, out IMessage message)
        {
            message = null;
            return new List<IEncodedAudio>();
        }

        public IEnumerable<object> FetchRaw(string device, long offset)
        {
            // This is an iterator, so the reader lookup and the read run only when the sequence is
            // enumerated; each enumeration reads again and yields exactly one object.
            yield return GetStreamReaderForDevice(device).FetchObject(offset);
        }

        internal TelvirenObject FetchObject(IIndexFileEntry indexEntry)
        {
       
            // The index entry supplies both the device used to pick the reader and the byte offset
            // within that device's stream.
            return GetStreamReaderForDevice(indexEntry.Device).FetchObject(indexEntry.Offset);
        }

        public IMessage FetchMessage(string device, long offset)
        {
            throw new NotImplementedException("Conversion of legacy file format to IMessage is yet to be implemented.");
        }

        #endregion
    }
}
