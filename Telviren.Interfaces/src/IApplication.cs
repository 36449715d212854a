using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Telviren.Interfaces.Events;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Decoding;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Window;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Delegate for the ProgramStateChanged event
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="args">Event args with the new ProgramState</param>
    public delegate void ProgramStateChangedEventHandler(object sender, IProgramStateChangedEventArgs args);

    /// <summary>
    /// Delegate for the FrameChanged event
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="args">Event args with the FrameChanged event</param>
    public delegate void FrameChangedEventHandler(object sender, IFrameChangedEventArgs args);

    /// <summary>
    /// Delegate for the ViewDirectionChanged event
    /// </summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="args">The event args with the new pitch, yaw and roll</param>
    public delegate void ViewDirectionChangedEventHandler(object sender, IViewDirectionChangedEventArgs args);

    /// <summary>
    /// Delegate for the FieldOfViewChanged event
    /// </summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="args">The event args with the new FOV</param>
    public delegate void FieldOfViewChangedEventHandler(object sender, IFieldOfViewChangedEventArgs args);

    /// <summary>
    /// Interface for the Application
    /// Provides methods for the ui and is used as main interface for the plugins
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Is triggert when the frame is changes
        /// </summary>
        event FrameChangedEventHandler FrameChanged;

        /// <summary>
        /// Is triggert when the state of the program changes
        /// </summary>
        event ProgramStateChangedEventHandler ProgramStateChanged;

        /// <summary>
        /// Is triggert when the field of view is changed
        /// </summary>
        event FieldOfViewChangedEventHandler FieldOfViewChanged;

        /// <summary>
        /// Is triggert wehen the view direction is changed
        /// </summary>
        event ViewDirectionChangedEventHandler ViewDirectionChanged;

        /// <summary>
        /// List of all import method plugins. 
        /// </summary>
        List<IImportMethod> ImportMethods { get; }

        /// <summary>
        /// Runs a plugin method as a background worker
        /// </summary>
        /// <param name="method">The method to run</param>
        void RunImportMethod(IImportMethod method);

        /// <summary>
        /// Returns the information objects of all current recordings
        /// </summary>
        IEnumerable<IRecordingInfo> RecordingInfo { get; }

        /// <summary>
        /// Returns the total number of frames
        /// </summary>
        int TotalFrames { get; }

        /// <summary>
        /// Sets the view direction
        /// </summary>
        /// <param name="roll">Roll</param>
        /// <param name="pitch">Pitch</param>
        /// <param name="yaw">Yaw</param>
        void SetViewDirection(float roll, float pitch, float yaw);

        /// <summary>
        /// Sets the field of view
        /// </summary>
        /// <param name="fov">Field of view</param>
        void SetFieldOfView(double fov);

        /// <summary>
        /// Goes to a certain frame index
        /// </summary>
        /// <param name="Nr">Zero-based index of the frame to go to</param>
        void GotoFrame(int Nr);

        /// <summary>
        /// Flag to disable popup messages (MessageBox)
        /// </summary>
        bool AllowPopup { get; set; }
    }

    /// <summary>
    /// Interface for the commandlineapplication
    /// Provides methods for starting the application from the commandline
    /// Methods for importing recordings in a recording directory or exporting them
    /// </summary>
    public interface ICommandLine
    {
        /// <summary>
        /// Open a recording
        /// </summary>
        /// <param name="d">Directory of the recording</param>
        void OpenRecording(DirectoryInfo d);

        /// <summary>
        /// Exports the current streams
        /// To save memory it exports every recording for its own and disposes it after saving
        /// </summary>
        /// <param name="context">Export method context with information for exporting</param>
        void Export(ref IExportMethodContext context);

        /// <summary>
        /// List of all import methods which should by run on execution
        /// </summary>
        List<IImportMethod> ImportMethods { get; }

        /// <summary>
        /// Runs a single import methodes
        /// </summary>
        /// <param name="method">Import method</param>
        void RunImportMethod(IImportMethod method);

        /// <summary>
        /// Executes the commands
        /// </summary>
        void Execute();

        /// <summary>
        /// Returns the command prototypes the command line knows. Each one builds the real commands
        /// to run from the argument array through its Create method.
        /// </summary>
        IEnumerable<ICommandLineExec> AvailableCommands();

        /// <summary>
        /// Writes information to logfile
        /// </summary>
        /// <param name="info">What to write</param>
        void WriteLog(string info);
        /// <summary>
        /// Writes a dictionary to Logfile
        /// </summary>
        /// <param name="name">Name of the log</param>
        /// <param name="log">Dictionairy containing keys and logs</param>
        void WriteLog(string name, Dictionary<string, string> log);

        /// <summary>
        /// Called when an export or conversion JOB is started
        /// </summary>
        void JobBegin();
        /// <summary>
        /// Called when a job has been finished
        /// </summary>
        void JobEnd();

        /// <summary>
        /// Set a status message (for example for export)
        /// </summary>
        /// <param name="s">Statusmessage to set</param>
        void SetStatusMessage(string s);
        
        /// <summary>
        /// Closes and quits the application
        /// </summary>
        void Quit();

    }
}
