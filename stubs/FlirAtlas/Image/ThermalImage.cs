// Stand-in for the FLIR Atlas SDK (Flir.Atlas.Image): a thermal image (temperatures in °C) that
// the stream updates in place; EnterLock/ExitLock keep it still while it is read.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;

namespace Flir.Atlas.Image
{
  public class ThermalImage
  {
    readonly int _width, _height;
    readonly object _lock = new object();

    internal ThermalImage(int width, int height, CameraInformation cameraInformation)
    {
      _width = width;
      _height = height;
      CameraInformation = cameraInformation;
      Temperatures = new float[width * height];
    }

    internal float[] Temperatures { get; }

    public CameraInformation CameraInformation { get; }

    public void EnterLock()
    {
      Monitor.Enter(_lock);
    }

    public void ExitLock()
    {
      Monitor.Exit(_lock);
    }

    // Saves the image as a JPEG, its temperature span drawn black - red - yellow - white.
    public void SaveSnapshot(string path)
    {
      float min = float.MaxValue, max = float.MinValue;
      foreach (var t in Temperatures)
      {
        min = Math.Min(min, t);
        max = Math.Max(max, t);
      }
      float span = Math.Max(max - min, 0.001f);
      using (var bitmap = new Bitmap(_width, _height, PixelFormat.Format24bppRgb))
      {
        for (int y = 0; y < _height; y++)
          for (int x = 0; x < _width; x++)
          {
            float v = 3f * (Temperatures[y * _width + x] - min) / span;
            bitmap.SetPixel(x, y, Color.FromArgb(Level(v), Level(v - 1f), Level(v - 2f)));
          }
        bitmap.Save(path, ImageFormat.Jpeg);
      }
    }

    static int Level(float v)
    {
      return (int)(255f * Math.Max(0f, Math.Min(1f, v)));
    }
  }
}
