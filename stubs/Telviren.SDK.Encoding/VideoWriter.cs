// Stand-in for the native FFmpeg video writer: frames go as raw 24-bit BGR to an ffmpeg process
// that encodes them at a fixed frame rate into the file; the container follows the file name's
// extension.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Encoding
{
    public class VideoWriter : IDisposable
    {
        private Process _ffmpeg;
        private Stream _input;
        private int _width;
        private int _height;
        private int _frameRate;
        private long _framesWritten;
        private byte[] _lastFrame;

        public bool IsOpen
        {
            get { return _ffmpeg != null; }
        }

        /// <summary>
        /// Starts a new video file of width x height at frameRate frames per second, encoded with
        /// codec at bitRate bits per second; an open file is closed first.
        /// </summary>
        public void Open(string fileName, int width, int height, int frameRate, VideoCodec codec, int bitRate)
        {
            Close();
            if (width <= 0 || height <= 0 || frameRate <= 0)
                throw new ArgumentException("The video size and frame rate must be positive");

            var arguments = string.Format(CultureInfo.InvariantCulture,
                "-y -loglevel error -f rawvideo -pix_fmt bgr24 -s {0}x{1} -r {2} -i - -c:v {3} -b:v {4} -pix_fmt yuv420p \"{5}\"",
                width, height, frameRate, Encoder(codec), bitRate, fileName);
            var info = new ProcessStartInfo("ffmpeg", arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            _ffmpeg = Process.Start(info);
            _ffmpeg.ErrorDataReceived += (sender, e) => { if (e.Data != null) Console.Error.WriteLine("ffmpeg: " + e.Data); };
            _ffmpeg.BeginErrorReadLine();
            _input = _ffmpeg.StandardInput.BaseStream;
            _width = width;
            _height = height;
            _frameRate = frameRate;
            _framesWritten = 0;
            _lastFrame = null;
        }

        private static string Encoder(VideoCodec codec)
        {
            switch (codec)
            {
                case VideoCodec.MPEG4:
                    return "mpeg4";
                default:
                    throw new NotSupportedException(codec.ToString());
            }
        }

        /// <summary>
        /// Writes the bitmap as the next frame.
        /// </summary>
        public void WriteVideoFrame(Bitmap frame)
        {
            WriteFrame(Pixels(frame));
        }

        /// <summary>
        /// Writes the bitmap at its time from the start of the video: frames that a gap before it
        /// leaves empty show the previous bitmap, and a bitmap whose time is already taken comes
        /// in the next frame.
        /// </summary>
        public void WriteVideoFrame(Bitmap frame, TimeSpan timestamp)
        {
            byte[] pixels = Pixels(frame);
            long index = (long)Math.Round(timestamp.TotalSeconds * _frameRate);
            while (_lastFrame != null && _framesWritten < index)
                WriteFrame(_lastFrame);
            WriteFrame(pixels);
        }

        private unsafe byte[] Pixels(Bitmap frame)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The video file is not open");
            if (frame.Width != _width || frame.Height != _height)
                throw new ArgumentException("The bitmap must be of the video's size, " + _width + "x" + _height);

            var pixels = new byte[_width * 3 * _height];
            BitmapData data = frame.LockBits(new Rectangle(0, 0, _width, _height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            for (int y = 0; y < _height; y++)
                Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * _width * 3, _width * 3);
            frame.UnlockBits(data);
            return pixels;
        }

        private void WriteFrame(byte[] pixels)
        {
            _input.Write(pixels, 0, pixels.Length);
            _lastFrame = pixels;
            _framesWritten++;
        }

        /// <summary>
        /// Ends the file and waits for ffmpeg to finish writing it.
        /// </summary>
        public void Close()
        {
            if (_ffmpeg == null)
                return;
            _input.Close();
            _ffmpeg.WaitForExit();
            int exitCode = _ffmpeg.ExitCode;
            _ffmpeg.Dispose();
            _ffmpeg = null;
            _lastFrame = null;
            if (exitCode != 0)
                throw new IOException("ffmpeg could not write the video file (exit code " + exitCode + ")");
        }

        public void Dispose()
        {
            Close();
        }
    }
}
