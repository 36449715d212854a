namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Where a recording lives: a folder of streams, or a single file.
    /// </summary>
    public interface IRecordingInfo
    {
        /// <summary>
        /// Full path of the recording folder, or of the file for a file recording.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// True when the recording is a single file.
        /// </summary>
        bool isFile { get; }

        /// <summary>
        /// Extension of the recording file; empty for a folder.
        /// </summary>
        string FileExtension { get; }

        /// <summary>
        /// True when the recording has a frames file.
        /// </summary>
        bool HasFramesXml { get; }

        /// <summary>
        /// Path of the frames file, whether it exists or not.
        /// </summary>
        string FramesXmlPath { get; }

        /// <summary>
        /// True when the recording has a camera setup file.
        /// </summary>
        bool HasSetupFile { get; }

        /// <summary>
        /// The camera setup read from the setup file.
        /// </summary>
        ICameraServerConfiguration CameraServerConfiguration { get; }
    }
}
