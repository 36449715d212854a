using Telviren.SDK.Data.Entities;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Telviren.SDK.Data.Internal {
  /// <summary>
  /// Constructs a single frame image (a bitmap from a device, possibly rectified, equirectangular...)
  /// </summary>
  internal class FrameImageFactory : IFrameImageFactory, IDisposable {
    public IImageDecoder Decoder { get; private set; }
    public string Device { get; private set; }

    private int _streamIndex = -1;

    /// <summary>
    /// Creates a FrameImageFactory for the specified device/stream and decoder.
    /// </summary>
    internal FrameImageFactory(string device, IImageDecoder decoder) {
      Decoder = decoder;
      Device = device;

      // The stream index is read from the trailing digits of the device name. For example,
      // "Camera12" gives 12. A name with no trailing digits, or digits too large for an int,
      // leaves it at -1.
      var r = new Regex(@"(\d+)$");
      var m = r.Match(device);

      int index;
      if(m.Success && int.TryParse(m.Groups[1].Value, out index)){
        _streamIndex = index;
      }
    }

    /// <summary>
    /// Returns the enumeration of <see cref="IFrameImage"/>s for a previously encoded
    /// image with the associated options
    /// </summary>
    /// <param name="encodedImage">Original encoded image</param>
    public IEnumerable<IFrameImage> GetFrameImages(IEncodedImage encodedImage) {
      return GetFrameImages(encodedImage, new ImageOptions());
    }

    /// <summary>
    /// Returns the enumeration of <see cref="IFrameImage"/>s for a previously encoded
    /// image with the associated options
    /// </summary>
    /// <param name="encodedImage">original encoded image</param>
    /// <param name="options">options for decoding and rectification</param>
    /// <returns>An enumeration of each of the frames in the decoded image</returns>
    public IEnumerable<IFrameImage> GetFrameImages(IEncodedImage encodedImage, IImageOptions options) {
      // The stream indices come from the encoded image, while the bitmaps come from the decoder.
      // The two are matched by position.
      var decodedImage = Decoder.Decode(encodedImage, options.Decoding);
      return GenerateFrameImagesWithStreamIndices(GetStreamIndices(encodedImage), decodedImage);
    }

    /// <summary>
    /// Gets a list of integers specifying which stream indices belong to which frame image
    /// </summary>
    /// <param name="encodedImage">Image where this frame was decoded from</param>
    /// <returns>Stream index-outpu index list</returns>
    protected virtual IEnumerable<int> GetStreamIndices(IEncodedImage encodedImage) {
      var streamIndices = encodedImage.StreamIndices;

      // When the encoded image carries no stream indices, the index parsed from the device name is
      // used instead.
      if(streamIndices == null) {
        streamIndices = new List<int>(){_streamIndex};
      }

      return streamIndices;
    }

    /// <summary>
    /// Generates output frame images from the decoded image and stream indices
    /// </summary>
    /// <param name="streamIndices">an association between decoded input streams to output streams</param>
    /// <param name="bitmaps">decoded image</param>
    /// <returns>Resulting frame images</returns>
    protected virtual IEnumerable<IFrameImage> GenerateFrameImagesWithStreamIndices(IEnumerable<int> streamIndices, IEnumerable<IBitmapHandle> bitmaps) {
      var resultingFrameImages = new List<IFrameImage>();
      var streamIndicesList = streamIndices.ToList();
      int index = 0;
      foreach(var bitmap in bitmaps) {
        // Bitmaps beyond the end of the index list fall back to the device's own index. For
        // example, 3 bitmaps with indices [4] get 4, then the device index twice.
        var streamIndex = index < streamIndicesList.Count ? streamIndicesList[index] : _streamIndex;
        index++;
        resultingFrameImages.Add(new FrameImage(bitmap, this.Device, streamIndex));
      }

      return resultingFrameImages;
    }

    public void Dispose() {
      // The decoder is released once and then cleared, so a second Dispose does nothing. Decoding
      // must not be attempted after disposal.
      if(this.Decoder != null) {
        this.Decoder.Dispose();
        this.Decoder = null;
      }
    }
  }
}
