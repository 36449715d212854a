/*
 * Reads serialized objects from one device's file inside a recording folder and turns image
 * records into encoded images plus a message. The base reader owns a read-only file stream and a
 * lock, so a seek and the deserialization that follows run as one unit across threads. The factory
 * picks the Ladybug reader when the device name contains "ladybug" in any letter case, and the
 * generic reader otherwise. GetImages reads the object at an offset, lets the subclass build the
 * encoded image, fills in empty stream indices, and turns the same object into a message.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Telviren.SDK.Data.FileFormat.Utils;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Codecs;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;

namespace Telviren.SDK.Data.FileFormat.Legacy
{
internal class DeviceStreamReader : IDisposable
{
    private readonly BinaryFormatter _binaryFormatter;
    private readonly Stream _stream;
    private readonly string _device;
    public string Device => _device;

    /// <summary>
    /// Keeps the shared stream position consistent, because another thread could otherwise move it
    /// between Seek and Deserialize.
    /// </summary>
    private readonly object _streamLock = new object();

    public DeviceStreamReader(IRecordingInfo recordingInfo, string device)
    {
        _binaryFormatter = new BinaryFormatter
        {
            Binder = new NewNamespaceSerializationBinder()
        };

        // FileShare.ReadWrite allows the file to be opened while another handle is still writing
        // to it.
        _stream = new FileStream(Path.Combine(recordingInfo.Path, device), FileMode.Open,
            FileAccess.Read, FileShare.ReadWrite);
        _device = device;
    }

    /// <summary>
    /// Seeks to an absolute byte offset and deserializes one object there; any exception, including
    /// a failed cast, returns null.
    /// </summary>
    internal TelvirenObject FetchObject(long offset)
    {
        lock (_streamLock)
        {
            _stream.Seek(offset, SeekOrigin.Begin);
            object obji;
            try
            {
                obji = _binaryFormatter.Deserialize(_stream);
                return (TelvirenObject) obji;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Reads from wherever the stream currently is, so repeated calls walk objects in file order
    /// and resume right after the object the last fetch read.
    /// </summary>
    internal TelvirenObject FetchNextObject()
    {
        lock (_streamLock)
        {
            try
            {
                var obj = _binaryFormatter.Deserialize(_stream);
                return (TelvirenObject) obj;
            }
            catch (Exception)
            {
                //no more objects in stream. Unlikely, but possible.
            }
        }
        return null;
    }

    public void Dispose()
    {
        _stream.Dispose();
    }
}

internal abstract class DeviceStreamImageReader : DeviceStreamReader
{
    protected abstract IEncodedImage TransformToEncodedImage(TelvirenObject obj);

    internal DeviceStreamImageReader(IRecordingInfo recordingInfo, string device) :
        base(recordingInfo, device)
    {
    }

    internal System.Collections.Generic.List<IEncodedImage> GetImages(long offset,
        out IMessage message)
    {
        var imageObject = FetchObject(offset);

        var ei = TransformToEncodedImage(imageObject);

        // Indices are added only when the list exists but is empty; a null list is left alone.
        if(ei.StreamIndices != null)
            if (!ei.StreamIndices.Any())
                DeviceNameToStreamIndices.AddIndices(ei, Device);

        // The message comes from the raw deserialized object rather than from the encoded image.
        message = MessageTransformFactory.TransformMessage(imageObject);
        return new System.Collections.Generic.List<IEncodedImage>() {ei};
    }
}

internal class DeviceStreamLadybugImageReader : DeviceStreamImageReader
{
    public DeviceStreamLadybugImageReader(IRecordingInfo recording, string device)
        : base(recording, device)
    {
    }

    protected override IEncodedImage TransformToEncodedImage(TelvirenObject obj)
    {
        // Copies the Ladybug-specific fields onto the codec, while the pixel buffer and stamp pass
        // through unchanged.
        var imageObject = (SerializableLadybugImage) obj;

        var codec = new LadybugImageCodec()
        {
            Stippled = imageObject.bStippled,
            Rows = imageObject.uiRows,
            Columns = imageObject.uiCols,
            DataFormat = imageObject.dataFormat,
            Resolution = imageObject.resolution
        };

        return new EncodedImage(imageObject.pData, imageObject.stamp, codec);
    }
}

internal static class DeviceStreamReaderFactory
{
    public static DeviceStreamReader CreateStreamReader(IRecordingInfo recording,
        string device)
    {
        if (device.ToLower().Contains("ladybug"))
        {
            return new DeviceStreamLadybugImageReader(recording, device);
        }
        return new DeviceStreamSerializableImageReader(recording, device);
    }
}

internal class DeviceStreamSerializableImageReader : DeviceStreamImageReader
{
    public DeviceStreamSerializableImageReader(IRecordingInfo recordingInfo,
        string device) : base(recordingInfo, device)
    {
    }

    protected override IEncodedImage TransformToEncodedImage(TelvirenObject obj)
    {
        return EncodedImageFactory.TransformToEncodedImage(obj);
    }
}
}
