using System;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Owns one stream context of the Ladybug library, created with the object and destroyed by
    /// Dispose. Converts to the native handle for the Ladybug calls; a failed call throws with
    /// the library's error name.
    /// </summary>
    public class LadybugStreamContext : IDisposable
    {
        private IntPtr _handle;

        public LadybugStreamContext()
        {
            HandleError(Ladybug.CreateStreamContext(out _handle));
        }

        public static explicit operator IntPtr(LadybugStreamContext context)
        {
            return context._handle;
        }

        /// <summary>
        /// Opens the stream file for reading.
        /// </summary>
        public void InitializeForReading(string fileName)
        {
            HandleError(Ladybug.InitializeStreamForReading(_handle, fileName, false));
        }

        /// <summary>
        /// Writes the calibration stored in the stream beside it as &lt;fileName&gt;.cal, where the
        /// Ladybug decoders look for it.
        /// </summary>
        public void ExtractCalibration(string fileName)
        {
            HandleError(Ladybug.GetStreamConfigFile(_handle, fileName + ".cal"));
        }

        public void Dispose()
        {
            if (_handle != IntPtr.Zero)
            {
                Ladybug.StopStream(_handle);
                Ladybug.DestroyStreamContext(ref _handle);
                _handle = IntPtr.Zero;
            }
        }

        private static void HandleError(LadybugError error)
        {
            if (error != LadybugError.LADYBUG_OK)
            {
                throw new Exception(error.ToString());
            }
        }
    }
}
