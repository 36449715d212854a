namespace Telviren.SDK.Data.FileFormat.Legacy
{
  using Telviren.SDK.Data.Types;
  using Telviren.SDK.Interfaces;

  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Turns the frames of a legacy recording (groups of index entries) into data set frames, as
  /// ProtobufFramesInterpolator does for protobuf recordings: the camera entries become the frame's
  /// images, and the first GPS object of the frame gives its position, attitude and NMEA. Frames
  /// without a GPS object are left out.
  /// </summary>
  internal class FramesInterpolator
  {
    private readonly IFrameFactory _frameFactory;
    private readonly IRecordingInfo _recordingInfo;
    private readonly RecordingObjectReader _objectReader;

    public FramesInterpolator(IFrameFactory frameFactory, IRecordingInfo recordingInfo, RecordingObjectReader reader)
    {
      _frameFactory = frameFactory;
      _recordingInfo = recordingInfo;
      _objectReader = reader;
    }

    public IFramesDataSet Interpolate(List<List<IIndexFileEntry>> frames)
    {
      IFramesDataSet dataSet = new FramesDataSet();
      foreach (var frame in frames.Where(f => f.Count > 0))
      {
        var gps = frame.Where(e => !UtilityMethods.DeviceIsCamera(e.Device))
                       .Select(e => _objectReader.FetchObject(e) as SerializebleGPSInfo)
                       .FirstOrDefault(g => g != null);
        if (gps == null)
          continue;

        var id = Guid.NewGuid();
        var images = frame.Where(e => UtilityMethods.DeviceIsCamera(e.Device))
                          .Select(e => (IImageIndexEntry)new ImageIndexEntry { Id = Guid.NewGuid(), FrameId = id, Path = "/", File = e.Device, Offset = e.Offset })
                          .ToList();

        var f = _frameFactory.ConstructFrame(_recordingInfo, images);
        f.Id = id;
        f.Stamp = frame.Min(e => e.GrabberStamp);
        f.Latitude = gps.lattitude;
        f.Longitude = gps.longtitude;
        f.Altitude = gps.altitude;
        f.Heading = gps.heading;
        f.Quality = gps.quality;
        f.NumberOfSatallites = gps.numberOfSatallites;
        f.Roll = gps.roll;
        f.Pitch = gps.pitch;
        f.NMEA = gps.NMEA;

        dataSet.Images.AddRange(images);
        dataSet.Frames.Add(f);
      }
      return dataSet;
    }
  }
}
