using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat.FramesImageDirectory;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Window;
using System.ComponentModel;

namespace Telviren.Interfaces
{
    /// <summary>
    /// ExportMethod context with all information for the export
    /// </summary>
    public interface IExportMethodContext : ICommandLineLogging
    {
        /// <summary>
        /// All recordings which shold be exported
        /// </summary>
        List<Recording> Recordings { get; }

        /// <summary>
        /// List of streams to export
        /// </summary>
        List<IStreamInfo> Streams { get; }

        /// <summary>
        /// Additional parameters of the export
        /// </summary>
        IDictionary<string, object> Parameters { get; }

        /// <summary>
        /// Conversion method tat using for export
        /// </summary>
        string ConversionMethod { get; }

        /// <summary>
        /// Indicates if the masterstream should have intervals
        /// </summary>
        bool ExportWithInterval { get; }

        /// <summary>
        /// Quality of the export
        /// </summary>
        string Quality { get; }

        /// <summary>
        /// File Name of the stream
        /// The extension which is indicates by the type will be added during export!
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Indicates if the export shold write the metadata to the data base or to the file
        /// </summary>
        bool WriteMetadata { get; }

        /// <summary>
        /// Indicates whether the export should rebuild a folder structure or not
        /// </summary>
        bool BuildFolderStructure { get; }

        /// <summary>
        /// Indicates whether the export should use UTM or not
        /// </summary>
        bool ExportUtm { get; }

        /// <summary>
        /// Interval of the export. Can only be used if ExportWithInterval is true.
        /// </summary>
        int Interval { get; }

        /// <summary>
        /// brighten value
        /// </summary>
        int BrightenValue { get; }

        /// <summary>
        /// SImage size for exporting. Scales the output image.
        /// </summary>
        Size ImageSize { get; set; }

        /// <summary>
        /// Frames per second for output video
        /// </summary>
        int FPS { get; set; }

        /// <summary>
        /// Indicates whether to multiblend camera images or not
        /// </summary>
        bool Multiblend { get; set; }

        /// <summary>
        /// Indicates whether to export camera streams as equirectangular or not
        /// </summary>
        bool ExportEquiRectangular { get; set; }

        /// <summary>
        /// Indicates whether to write output videos with (UAV path compensated) stabilization
        /// or using the original UAV motion
        /// </summary>
        bool MotionCompensatedOutput { get; set; }

        /// <summary>
        /// Method wich should be used for exporting
        /// </summary>
        IExportMethod Method { get; }

        /// <summary>
        /// Worker of the export
        /// </summary>
        IExportWorker ExportWorker { get; }

        /// <summary>
        /// Inidcates if the export used the command line or not
        /// </summary>
        bool FromCommandLine { get; }

        /// <summary>
        /// Indicates if a process is canceled async
        /// </summary>
        bool CancellationPending { get; }

        /// <summary>
        ///Creator for the AbstractFramesDataSetCreator decorator tree. 
        ///AbstractFramesDataSetCreator will be searched and can be used for calling ReportProgress if found.
        ///The context will be transfered to the decorator tree before exporting 
        /// </summary>
        FramesDataSetCreator Creator { get; }

        /// <summary>
        /// Reports the progress to the decorator
        /// </summary>
        /// <param name="progress"></param>
        void ReportProgress(int progress);

        /// <summary>
        /// CameraOffscreenwindow to use for rendering
        /// </summary>
        CameraOffScreenWindow CameraOffScreenWindow { get; }

        /// <summary>
        /// Event for export progress
        /// </summary>
        event System.EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Logs a keyvalue pair for the logging
        /// </summary>
        /// <param name="key">Key name</param>
        /// <param name="value">Name value</param>
        void Log(string key, string value);
        
        /// <summary>
        /// Flags an error in logs
        /// </summary>
        /// <param name="dt">Datetime of error</param>
        /// <param name="value">Stored message</param>
        void Log(System.DateTime dt, string value);

        /// <summary>
        /// Decoding Options for teh Ladybug
        /// </summary>
        ILadybugDecodingOptions LadybugDecodingOptions { get; }
    }
}
