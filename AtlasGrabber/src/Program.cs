/*
 * Lists GigE Vision thermal cameras on the network, or connects to one by IP and saves a thermal
 * snapshot. In grab mode, Main subscribes the frame handler, connects, starts streaming and blocks
 * on a reset event. The handler saves a frame as a JPEG and signals the event, then Main tears the
 * camera down. A lock on the shared camera field keeps a late frame callback from overlapping that
 * teardown.
 */
using System;
using System.IO;
using System.Threading;
using Flir.Atlas.Gigevision;
using Flir.Atlas.Gigevision.Streaming;
using Flir.Atlas.Image;

namespace AtlasGrabber
{
  class Program
  {
    static string _discover_ = "--discover";
    static string _grab_     = "--grab";
    static string _path;
    /// <summary>
    /// Set only by the frame handler, after its first save attempt, whether or not it succeeded.
    /// </summary>
    static ManualResetEvent _mre = new ManualResetEvent(false);
    static readonly object _frameLock = new object();
    static GigeVisionThermalCamera _gigeVisionCamera;

    static void Main(string[] args)
    {
      var argv = Environment.GetCommandLineArgs();
      if (argv.Length == 1)
      {
        Console.WriteLine("usage: {0} [{1}] [{2} ip path]",
          Path.GetFileName(argv[0]),
          _discover_, _grab_);
        Environment.Exit(0);
      }
      if (argv[1] == _discover_)
      {
        Console.WriteLine("Discovery started.");
        var scanner = new GigeVisionScanner();
        var deviceList = scanner.Scan().GetAwaiter().GetResult();
        foreach (var device in deviceList)
        {
          Console.WriteLine("{0} {1} {2}", device.Name, device.IpAddress, device.DeviceId);
        }
        if (deviceList.Count == 0)
        {
          Console.WriteLine("No devices found.");
        }
        scanner?.Dispose();
      }
      if (argv[1] == _grab_)
      {
        // Exactly four entries are accepted: program, mode, IP and folder.
        if (argv.Length != 4)
        {
          Console.WriteLine("Could not connect: no ip or path given.");
          Environment.Exit(-1);
        }
        _path = argv[3];
        _gigeVisionCamera = new GigeVisionThermalCamera();
        _gigeVisionCamera.ThermalStream.ThermalFrameReceived += Stream_ThermalFrameReceived;
        var connectResult = _gigeVisionCamera.Connect(argv[2]).GetAwaiter().GetResult();
        if (connectResult == GigeVisionError.NoError)
        {
          _gigeVisionCamera.ThermalStream.StartGrabbing();
          // Waits with no timeout, so this never returns if no frame arrives.
          _mre.WaitOne();
        }
        else
        {
          Console.WriteLine("Could not connect: {0}.", connectResult);
        }
        _gigeVisionCamera.ThermalStream.ThermalFrameReceived -= Stream_ThermalFrameReceived;
        GigeVisionThermalCamera camera;
        // Nulling the field under the lock makes a running handler finish first and any later one
        // return early, before the camera is stopped and disposed.
        lock (_frameLock)
        {
          camera = _gigeVisionCamera;
          _gigeVisionCamera = null;
        }
        if (camera != null)
        {
          camera.ThermalStream.StopGrabbing();
          camera.Disconnect();
          camera.Dispose();
        }
      }
    }

    private static void Stream_ThermalFrameReceived(object sender, ThermalFrameReceivedEventArgs e)
    {
      lock(_frameLock)
      {
        if (_gigeVisionCamera == null)
        {
          return;
        }
        Console.WriteLine("Frame received.");
        ThermalImage thermalImage = _gigeVisionCamera.ThermalStream.GetThermalImage();
        if (thermalImage == null)
        {
          Console.WriteLine("Image request failed.");
          return;
        }
        try
        {
          thermalImage.EnterLock();
          // Naming the file by serial number means repeated grabs from one camera overwrite the
          // same file.
          var filepath = Path.Combine(_path, string.Format("{0}.jpg", thermalImage.CameraInformation.SerialNumber));
          thermalImage.SaveSnapshot(filepath);
          Console.WriteLine("Image saved: {0}", filepath);
        }
        catch (Exception ex)
        {
          System.Diagnostics.Trace.Write(ex.Message);
          Console.WriteLine("Could not save image: {0}", ex.Message);
          Environment.ExitCode = -1;
        }
        finally
        {
          // This runs in finally so Main wakes even when saving fails.
          _mre.Set();
          thermalImage.ExitLock();
        }
      }
    }
  }
}
