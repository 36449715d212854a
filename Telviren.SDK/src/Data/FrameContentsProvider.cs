/*
 * Turns a recorded frame into its decoded images, audio clips and the messages fetched with them.
 * The frame's index entries are grouped by a device key built from each entry's path and file.
 * Groups whose key is a number of 1000 or more go down the audio path one after another. The other
 * groups are decoded as images in parallel, one task per device. Each recording gets one object
 * reader and one frame image factory collection, created on first use and cached under a lock.
 * Later calls reuse them, and disposing the provider disposes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.GenericExtensionMethods;
using Telviren.SDK.Decoding;

namespace Telviren.SDK.Data
{
    public class FrameContentsProvider : IFrameContentsProvider, IDisposable
    {
        /// <summary>
        /// Guards both the lookup and the insertion in GetRecordingEntry, so concurrent frames from
        /// one recording share a single cached entry.
        /// </summary>
        private object _recordingEntriesLock = new object();
        /// <summary>
        /// A list of pairs, searched linearly with IRecordingInfo.Equals; entries are added but not
        /// removed until Dispose.
        /// </summary>
        private List<KeyValuePair<IRecordingInfo, RecordingEntry>> _recordingEntries = new List<KeyValuePair<IRecordingInfo, RecordingEntry>>();

        /// <summary>
        /// Passed to the factories when a recording entry is created and to GetFrameImages on every
        /// decode; the setter replaces the whole object, and entries cached earlier were built with
        /// the object current at that time.
        /// </summary>
        private ImageOptions _imageOptions = new ImageOptions();
        public ImageOptions ImageOptions
        {
            get { return _imageOptions; }
            set { _imageOptions = value; }
        }

        public FrameContentsProvider()
        {
            setDefaultLadybugDecodingOptions();
        }

        /// <summary>
        /// Builds a decoder from the current decoding options, then stores the decoder's Options
        /// back, so the decoding settings become whatever the decoder reports.
        /// </summary>
        private void setDefaultLadybugDecodingOptions()
        {
            LadybugImageDecoder decoder = new LadybugImageDecoder(ImageOptions.Decoding, false);
            _imageOptions.Decoding = decoder.Options;
        }

        /// <summary>
        /// Only the concrete Frame type carries the Recording and ImageIndex needed here; any other
        /// IFrame yields empty contents.
        /// </summary>
        public IFrameContents GetFrameContents(IFrame frame)
        {
            if (frame is Frame)
            {
                return GetFrameContents((Frame)frame);
            }
            return new FrameContents(new List<IFrameImage>(), new List<IEncodedAudio>(), new List<IMessage>());
        }

        public IFrameContents GetFrameContents(Frame frame)
        {
            RecordingEntry recordingEntry = GetRecordingEntry(frame.Recording);

            var images = GetImagesParallel(recordingEntry, frame);
            var audio = GetAudio(recordingEntry, frame);

            // Every item is paired with the message from the fetch that produced it, so several
            // items can share one message; Distinct collapses those to one, and nulls are dropped.
            var allMessages = images.Select(x => x.Key).Concat(audio.Select(x => x.Key)).Where(x => x != null).Distinct();
            return new FrameContents(images.Select(x => x.Value), audio.Select(x => x.Value), allMessages);
        }

        public IFrameContents GetFrameContents(IFrame frame, List<string> streamNames)
        {
            if (frame is Frame)
            {
                return GetFrameContents((Frame)frame, streamNames);
            }
            return new FrameContents(new List<IFrameImage>(), new List<IEncodedAudio>(), new List<IMessage>());
        }

        /// <summary>
        /// Same as the unfiltered overload, except that device groups whose key is not in
        /// streamNames are skipped; a null list disables the filter.
        /// </summary>
        public IFrameContents GetFrameContents(Frame frame, List<string> streamNames)
        {
            RecordingEntry recordingEntry = GetRecordingEntry(frame.Recording);

            var images = GetImagesParallel(recordingEntry, frame, streamNames);
            var audio = GetAudio(recordingEntry, frame, streamNames);

            var allMessages = images.Select(x => x.Key).Concat(audio.Select(x => x.Key)).Where(x => x != null).Distinct();
            return new FrameContents(images.Select(x => x.Value), audio.Select(x => x.Value), allMessages);
        }

        private IEnumerable<KeyValuePair<IMessage, IEncodedAudio>> GetAudio(RecordingEntry recordingEntry, Frame frame)
        {
            return GetAudio(recordingEntry, frame, null);
        }

        private List<KeyValuePair<IMessage, IEncodedAudio>> GetAudio(RecordingEntry recordingEntry, Frame frame, IEnumerable<string> streamNames)
        {
            // Get Device Groups that are audio
            var audioDevices = frame.ImageIndex.GroupBy(x => GetDeviceForImage(x)).Where(x => IsAudioStream(x.Key)).ToList();

            // Audio groups are fetched sequentially, one device after another.
            var allAudios = audioDevices.Select(x => GetAudioForIndexEntries(x.Key, x, recordingEntry, streamNames));

            return allAudios.SelectMany(x => x).ToList();
        }

        private IEnumerable<KeyValuePair<IMessage, IFrameImage>> GetImagesParallel(RecordingEntry recordingEntry, Frame frame)
        {
            return GetImagesParallel(recordingEntry, frame, null);
        }

        private IEnumerable<KeyValuePair<IMessage, IFrameImage>> GetImagesParallel(RecordingEntry recordingEntry, Frame frame, IEnumerable<string> streamNames)
        {
            var frameByDeviceGroups = frame.ImageIndex.GroupBy(x => GetDeviceForImage(x));
            // Each device call builds and returns its own list, so the parallel tasks share no
            // result list; only the recording entry is shared.
            var results = frameByDeviceGroups.Where(x => !IsAudioStream(x.Key)).EachParallelExt(i => GetImagesForIndexEntries(i.Key, i, recordingEntry, streamNames));
            return results.SelectMany(x => x);
        }

        /// <summary>
        /// Example: "1000" and "1500" count as audio, "999" does not, and "cams/1000" fails to
        /// parse, so it does not either; only keys without a path part can be audio.
        /// </summary>
        private bool IsAudioStream(string streamName)
        {
            int streamNumber;
            return int.TryParse(streamName, out streamNumber) && streamNumber >= 1000;
        }

        private IEnumerable<KeyValuePair<IMessage, IFrameImage>> GetImagesForIndexEntries(string device, IEnumerable<IImageIndexEntry> imageIndexEntries, RecordingEntry recordingEntry)
        {
            // Passing null as the filter accepts every device.
            return GetImagesForIndexEntries(device, imageIndexEntries, recordingEntry, null);
        }

        private IEnumerable<KeyValuePair<IMessage, IEncodedAudio>> GetAudioForIndexEntries(string device, IEnumerable<IImageIndexEntry> indexEntries, RecordingEntry recordingEntry, IEnumerable<string> streamNames)
        {
            // Always return a list so that it is materialized as a list since we are making multiple reads,
            // otherwise any IEnumerable that is passed is processed multiple times which results in bad data
            List<KeyValuePair<IMessage, IEncodedAudio>> audios = new List<KeyValuePair<IMessage, IEncodedAudio>>();
            if (indexEntries == null || !indexEntries.Any()) return audios;
            // The filter compares the full device key, path and file combined, so the names in the
            // list must use that same form.
            if (streamNames != null && !streamNames.Contains(device)) return audios;

            try
            {
                foreach (var imageIndexEntry in indexEntries)
                {
                    IMessage audioMessage;
                    // The message is returned once per fetch, and every audio item from that fetch
                    // is paired with it.
                    var audio = recordingEntry.ObjectReader.FetchAudioAndMessage(device, imageIndexEntry.Offset, out audioMessage);
                    foreach (var eachAudio in audio)
                    {
                        audios.Add(new KeyValuePair<IMessage, IEncodedAudio>(audioMessage, eachAudio));
                    }
                }
            }
            catch (Exception) { }

            return audios;
        }

        private IEnumerable<KeyValuePair<IMessage, IFrameImage>> GetImagesForIndexEntries(string device, IEnumerable<IImageIndexEntry> imageIndexEntries, RecordingEntry recordingEntry, IEnumerable<string> streamNames)
        {
            var images = new List<KeyValuePair<IMessage, IFrameImage>>();
            if (!imageIndexEntries.Any()) return images;
            if (streamNames != null && !streamNames.Contains(device)) return images;

            try
            {
                // All encoded images for the device are gathered before any decoding, so they can
                // be sorted together across index entries.
                var allEncodedImages = new List<KeyValuePair<IMessage, IEncodedImage>>();

                foreach (var imageIndexEntry in imageIndexEntries)
                {
                    IMessage imageMessage;
                    var encodedImages = recordingEntry.ObjectReader.FetchImagesAndMessage(device, imageIndexEntry.Offset, out imageMessage);
                    allEncodedImages.AddRange(encodedImages.Select(x => new KeyValuePair<IMessage, IEncodedImage>(imageMessage, x)));
                }

                // Example: fetches yielding stamps 30, then 10 and 20 are decoded in the order 10,
                // 20, 30; OrderBy is stable, so equal stamps keep fetch order.
                foreach (var encodedImageGroup in allEncodedImages.OrderBy(x => x.Value.GrabberStamp))
                {
                    // The factory is chosen per encoded image from the device and the image
                    // itself, and one encoded image may yield several frame images, each tagged
                    // with its fetch's message.
                    var factory = recordingEntry.FrameImageFactories.GetFrameImageFactoryForDevice(device, encodedImageGroup.Value);
                    foreach (var frameImage in factory.GetFrameImages(encodedImageGroup.Value, ImageOptions))
                    {
                        images.Add(new KeyValuePair<IMessage, IFrameImage>(encodedImageGroup.Key, frameImage));
                    }
                }
            }
            catch (Exception) { }

            return images;
        }

        private string GetDeviceForImage(IImageIndexEntry imageIndexEntry)
        {
            string device;
            // Example: Path "cams" and File "front" give "cams/front", joined with the platform
            // separator; a Path of "/", an empty Path or a null Path gives just "front".
            if (imageIndexEntry.Path != "/" && !string.IsNullOrEmpty(imageIndexEntry.Path))
            {
                device = Path.Combine(imageIndexEntry.Path, imageIndexEntry.File);
            }
            else
            {
                device = imageIndexEntry.File;
            }

            return device;
        }

        /// <summary>
        /// Gets a cached copy or reads from file
        /// </summary>
        /// <param name="recordingInfo">recording name/file</param>
        private RecordingEntry GetRecordingEntry(IRecordingInfo recordingInfo)
        {
            lock (_recordingEntriesLock)
            {
                foreach (var kv in _recordingEntries)
                {
                    // IRecordingInfo.Equals alone decides whether a cached entry is reused.
                    if (kv.Key.Equals(recordingInfo))
                    {
                        return kv.Value;
                    }
                }

                // If building the factories below throws, the exception propagates and nothing is
                // cached, so the next call for this recording tries again.
                var reader = RecordingObjectReaderFactory.GetObjectReaderForRecording(recordingInfo);
                FrameImageFactoryCollection factories = null;
                try
                {
                    factories = new RecordingFrameImageFactoryCollection(_imageOptions, recordingInfo);
                }
                catch (Exception e)
                {
                    throw e;
                }

                RecordingEntry newEntry = new RecordingEntry(reader, factories);
                _recordingEntries.Add(new KeyValuePair<IRecordingInfo, RecordingEntry>(recordingInfo, newEntry));

                return newEntry;
            }
        }

        /// <summary>
        /// Owns the reader and the factories for one recording; Dispose releases the reader first,
        /// then the factories.
        /// </summary>
        private class RecordingEntry : IDisposable
        {
            public IRecordingObjectReader ObjectReader { get; private set; }
            public FrameImageFactoryCollection FrameImageFactories { get; private set; }
            public RecordingEntry(IRecordingObjectReader reader, FrameImageFactoryCollection frameImageFactories)
            {
                ObjectReader = reader;
                FrameImageFactories = frameImageFactories;
            }
            public void Dispose()
            {
                ObjectReader.Dispose();
                FrameImageFactories.Dispose();
            }
        }

        public void Dispose()
        {
            // Disposes each cached entry's reader and factories.
            foreach(var entry in _recordingEntries)
            {
                entry.Value.Dispose();
            }
        }
    }
}
