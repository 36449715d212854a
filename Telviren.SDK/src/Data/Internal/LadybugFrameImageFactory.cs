using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Data.Internal {
  /// <summary>
  /// Expands the stream indices for a LadybugFrameImageFactory from 1 to 6 by default,
  /// so that each stream index returned by a ladybug (or even ladybug 360) is mapped
  /// in a 1:1 fashion
  /// </summary>
  internal class LadybugFrameImageFactory : FrameImageFactory
  {
    internal LadybugFrameImageFactory(string device, IImageDecoder decoder) : base(device, decoder) {
    }

    protected override IEnumerable<int> GetStreamIndices(IEncodedImage encodedImage) {
      var streamIndices = new List<int>(base.GetStreamIndices(encodedImage));

      // This happens only when the encoded image supplies an empty list, because the base class
      // replaces null with a single entry.
      if(streamIndices.Count == 0) {
        //send all ladybug streams right through if we don't
        //know what the stream indices are for some reason
        return Enumerable.Range(1, 6);
      }

      // if we have less than 6 indices, add numbers to fill in
      if(streamIndices.Count < 6) {
        // Each added index continues counting up from the last one. For example, [3] becomes
        // [3,4,5,6,7,8]. Lists of 6 or more are returned unchanged.
        for(int i = streamIndices.Count; i < 6; i++) {
          streamIndices.Add(streamIndices.Last() + 1);
        }
      }
      return streamIndices;
    }
  }
}
