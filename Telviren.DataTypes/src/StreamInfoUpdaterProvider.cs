/*
 * Picks an updater for a stream: non-image streams get an AudioStreamInfoUpdater bound to the
 * stream and recording, and image streams get null, so callers must check the result.
 */
using Telviren.Interfaces.StreamInfoUpdates;
using Telviren.DataTypes.StreamInfoUpdaters;
using Telviren.Interfaces;
using Telviren.SDK.Data.Entities;

namespace Telviren.DataTypes
{
  public static class StreamInfoUpdaterProvider
  {
    public static IStreamInfoUpdater Get(IStreamInfo info, Recording rec)
    {
      IStreamInfoUpdater ret = null;

      if (!info.IsImage)      
      {        
        ret = new AudioStreamInfoUpdater();
        ret.StreamInfo = info;
        ret.Recording = rec;
      }

      return ret;
    }
  }
}
