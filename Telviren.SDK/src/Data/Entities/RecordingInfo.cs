using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Telviren.SDK.Data.Entities
{
    /// <summary>
    /// Describes where a recording lives, either as a directory or as a single file, and where its
    /// frames and setup files are.
    /// </summary>
    public sealed class RecordingInfo : IRecordingInfo, IEquatable<IRecordingInfo>
    {

        #region Constants

        private const string FramesFileExtension = ".xml";
        private const string SetupFileExtension = ".hsf";
        private const string FramesFileName = "frames.xml";
        private const string SetupFileName = "setup.hsf";

        #endregion Constants

        #region Fields

        private readonly DirectoryInfo _directory;
        private readonly FileInfo _file;
        private readonly string _fileName;
        private readonly bool _recordingIsFile;
        private ICameraServerConfiguration _cameraServerConfig;
        #endregion

        public ICameraServerConfiguration CameraServerConfiguration
        {
            get
            {
                // The configuration is read from the setup file once and cached; a null result is
                // retried on the next read.
                if (_cameraServerConfig == null && !String.IsNullOrEmpty(this.SetupFilePath))
                {
                    _cameraServerConfig = Telviren.SDK.Data.Types.CameraServerConfiguration.CreateFromFile(this.SetupFilePath);
                }
                return _cameraServerConfig;
            }
        }

        #region Properties

        /// <summary>
        /// Indicates whether the recording is a file.
        /// Even if recording isn't a file, an info object can be created from a directory which doesn't contain any of the files usually found in a recording directory.
        /// </summary>
        public bool isFile
        {
            get { return _recordingIsFile; }
        }
        public string FileExtension
        {
            get
            {
                // Directory recordings have no file, so they report an empty extension instead of
                // throwing.
                if(_file == null)
                {
                    return "";
                }
                return _file.Extension;
            }
        }
        /// <summary>
        /// Indicates whether this recording has a frames file.
        /// </summary>
        public bool HasFramesXml
        {
            get { return File.Exists(FramesXmlPath); }
        }

        /// <summary>
        /// Indicates whether this recording has a setup file.
        /// </summary>
        public bool HasSetupFile
        {
            get { return File.Exists(SetupFilePath); }
        }

        /// <summary>
        /// Gets the path of the frames file.
        /// </summary>
        public string FramesXmlPath
        {
            get
            {
                /*
                 * if this recording is a file and it is a legacy recording then the frames xml file
                 * isn't named frames.xml but it belongs to the recording
                 */
                if (_recordingIsFile && IsPgrRecording())
                {
                    return System.IO.Path.Combine(_directory.FullName, _fileName + FramesFileExtension);
                }
                
                return System.IO.Path.Combine(_directory.FullName, FramesFileName);
            }
        }

        /// <summary>
        /// Gets the path of the setup file.
        /// </summary>
        public string SetupFilePath
        {
            get
            {
                // Both branches yield setup.hsf in the recording's folder, so the setup path does
                // not depend on the format.
                if (_recordingIsFile && IsPgrRecording())
                {
                   return System.IO.Path.Combine(_directory.FullName, SetupFileName);
                }

                return System.IO.Path.Combine(_directory.FullName, SetupFileName);
            }
        }

        /// <summary>
        /// Gets the path of the recording.
        /// </summary>
        public string Path
        {
            // For a file recording this is the file's full path; otherwise it is the directory's.
            get { return _recordingIsFile ? _file.FullName : _directory.FullName; }
        }

        #endregion

        #region Constructor

        private RecordingInfo(DirectoryInfo directory)
        {
            _directory = directory;
        }

        private RecordingInfo(FileInfo file)
        {
            _directory = file.Directory;
            _file = file;
            _fileName = System.IO.Path.GetFileNameWithoutExtension(_file.FullName);
            _recordingIsFile = true;
        }
        #endregion

        #region Factory methods


        /// <summary>
        /// Creates a recording info object from a directory.
        /// This directory can exist or not.
        /// </summary>
        /// <param name="path">Path of the directory</param>
        /// <returns></returns>
        public static RecordingInfo FromDirectory(string path)
        {
            return FromDirectory(new DirectoryInfo(path));
        }

        /// <summary>
        /// Creates a recording info object from a DirectoryInfo item.
        /// If a directory doesn't exist will create from the path instead.
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        public static RecordingInfo FromDirectory(DirectoryInfo directory)
        {
            // A path that is not an existing directory is tried as a file, so a missing path ends
            // in the ArgumentException thrown by FromFile.
            if(!directory.Exists)
            {
                return FromFile(new FileInfo(directory.FullName));
            }
            return new RecordingInfo(directory);
        }

        /// <summary>
        /// Creates a recording info from a file.
        /// This file should be an old format pgr file.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static RecordingInfo FromFile(FileInfo file)
        {
            if(!file.Exists)
            {
                throw new ArgumentException(String.Format("Recording \"{0}\" does not exist", file.FullName));
            }
            return new RecordingInfo(file);
        }

        #endregion


        #region Equality

        public bool Equals(IRecordingInfo other)
        {
            // Equality compares paths with an ordinal, case-sensitive string comparison, so the
            // same folder written with different casing is not equal.
            return other != null && Path.Equals(other.Path);
        }

        #endregion Equality

        #region Private methods

        private bool IsPgrRecording()
        {
            // Only called when the recording is a file; on a directory recording _file is null.
            return _file.Extension.Equals(".pgr", StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
