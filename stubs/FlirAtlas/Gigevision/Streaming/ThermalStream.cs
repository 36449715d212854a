// Stand-in for the FLIR Atlas SDK (Flir.Atlas.Gigevision.Streaming): the thermal stream of a
// connected camera. The stand-in camera measures a synthetic scene about nine times a second.
using System;
using System.Threading;
using Flir.Atlas.Image;

namespace Flir.Atlas.Gigevision.Streaming
{
  public class ThermalStream
  {
    const int Width = 320, Height = 240, FrameInterval = 111;

    public event EventHandler<ThermalFrameReceivedEventArgs> ThermalFrameReceived;

    string _serialNumber;
    ThermalImage _image;
    Thread _thread;
    readonly ManualResetEvent _stop = new ManualResetEvent(false);

    internal void Open(string serialNumber)
    {
      _serialNumber = serialNumber;
    }

    internal void Close()
    {
      _serialNumber = null;
      _image = null;
    }

    // Starts the frames of a connected camera; does nothing when not connected.
    public void StartGrabbing()
    {
      if (_serialNumber == null || _thread != null)
        return;
      _stop.Reset();
      _thread = new Thread(Grab) { IsBackground = true, Name = "Thermal stream" };
      _thread.Start();
    }

    public void StopGrabbing()
    {
      var thread = _thread;
      if (thread == null)
        return;
      _stop.Set();
      if (thread != Thread.CurrentThread)
        thread.Join();
      _thread = null;
    }

    // The image of the latest frame, null before the first one.
    public ThermalImage GetThermalImage()
    {
      return _image;
    }

    void Grab()
    {
      var image = new ThermalImage(Width, Height, new CameraInformation(_serialNumber));
      for (int frame = 0; !_stop.WaitOne(frame == 0 ? 0 : FrameInterval); frame++)
      {
        image.EnterLock();
        try
        {
          Measure(image.Temperatures, frame);
        }
        finally
        {
          image.ExitLock();
        }
        _image = image;
        ThermalFrameReceived?.Invoke(this, new ThermalFrameReceivedEventArgs());
      }
    }

    // Scene: a wall at 18-24 °C from top to bottom with a 36 °C warm spot moving across it.
    static void Measure(float[] celsius, int frame)
    {
      int spotX = (Width / 2 + frame * 8) % Width, spotY = Height / 2;
      for (int y = 0; y < Height; y++)
        for (int x = 0; x < Width; x++)
        {
          float d2 = (x - spotX) * (x - spotX) + (y - spotY) * (y - spotY);
          float wall = 18f + 6f * y / Height;
          celsius[y * Width + x] = wall + (36f - wall) * (float)Math.Exp(-d2 / 800f);
        }
    }
  }
}
