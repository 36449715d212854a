/*
 * Holds a named list of camera windows with a global yaw and a frame rate, saved to and loaded
 * from XML through XmlSerializer. Save writes plain XML, and Load accepts plain XML or, as a
 * fallback, gzip-compressed XML. Clone gives a new configuration whose window list and windows are
 * new objects made with CameraWindow.Clone. CameraWindowCollection exposes the windows through the
 * ICameraWindow interface.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;

using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Types
{
    [Serializable]
    public class CameraWindowConfiguration : ICameraWindowConfiguration
    {
        #region Public properties

        /// <summary>
        /// Configuration name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Configuration description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// List of camera windows
        /// </summary>
        public List<CameraWindow> CameraWindows { get; set; }

        /// <summary>
        /// Displacement of all windows on the Z axis
        /// </summary>
        public double GlobalYaw { get; set; }

        public double fps { get; set; }

        #endregion Public properties

        #region Methods

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public CameraWindowConfiguration()
        {
            // Starts empty so Clone and CameraWindowCollection can enumerate a new instance.
            this.CameraWindows = new List<CameraWindow>();
        }

        /// <summary>
        /// Saves a configuration to file
        /// </summary>
        /// <param name="cfg">Configuration to serialize</param>
        /// <param name="path">Location to save</param>
        public static void Save(CameraWindowConfiguration cfg, string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CameraWindowConfiguration));

            FileStream file = null;
            GZipStream compressor = null;

            try
            {
                // FileMode.Create truncates an existing file at the path.
                file = new FileStream(path, FileMode.Create);

                serializer.Serialize(file, cfg);
            }
            finally
            {
                if (compressor != null)
                {
                    compressor.Dispose();
                }
                if (file != null)
                {
                    file.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads a configuration from file
        /// </summary>
        /// <param name="path">Configuration file</param>
        /// <returns>CameraWindowConfiguration</returns>
        public static CameraWindowConfiguration Load(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CameraWindowConfiguration));
            FileStream rawFile = null;
            GZipStream compressedFile = null;

            try
            {
                rawFile = new FileStream(path, FileMode.Open);

                try
                {
                    return serializer.Deserialize(rawFile) as CameraWindowConfiguration;
                }
                catch (Exception)
                {
                    // Any failure of the plain read rewinds to the start and retries through a
                    // gzip decompressor. If that read fails too, its exception leaves the method.
                    rawFile.Position = 0;
                    compressedFile = new GZipStream(rawFile, CompressionMode.Decompress);

                    return serializer.Deserialize(compressedFile) as CameraWindowConfiguration;
                }
            }
            finally
            {
                // Disposing the GZipStream also closes the FileStream beneath it, and the second
                // Dispose on rawFile then has no effect.
                if (compressedFile != null)
                {
                    compressedFile.Dispose();
                }
                if (rawFile != null)
                {
                    rawFile.Dispose();
                }
            }
        }

        /// <summary>
        /// Clones this configuration
        /// </summary>
        /// <returns>A clone of this</returns>
        public CameraWindowConfiguration Clone()
        {
            // Clone the configuration
            CameraWindowConfiguration clone = new CameraWindowConfiguration();
            clone.Description = this.Description;
            clone.GlobalYaw = this.GlobalYaw;
            clone.Name = this.Name;
            clone.fps = fps;

            // Clone the list of camera windows
            clone.CameraWindows = new List<CameraWindow>();
            foreach (CameraWindow cameraWindow in CameraWindows)
            {
                // Each CameraWindow.Clone builds a new mesh list, but the Vertex objects, matrices
                // and lens info in it are the same instances as in the source window, so editing
                // them affects both.
                clone.CameraWindows.Add(cameraWindow.Clone());
            }

            return clone;
        }

        #endregion Methods

        #region ICameraWindowConfiguration Members

        public IEnumerable<ICameraWindow> CameraWindowCollection
        {
            // Cast is lazy, so windows added to the list after this getter runs still appear when
            // the sequence is enumerated.
            get { return this.CameraWindows.Cast<ICameraWindow>(); }
        }

        #endregion ICameraWindowConfiguration Members
    }
}
