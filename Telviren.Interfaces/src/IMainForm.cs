using System.IO;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Interface of the mainform
    /// </summary>
    public interface IMainForm
    {
        /// <summary>
        /// Goes to frame from timeline
        /// </summary>
        /// <param name="frameIndex">Frame to goto</param>
        void GotoFrame(int frameIndex);

        /// <summary>
        /// Opens a reocording directory
        /// </summary>
        /// <param name="directory">Directory of recording</param>
        void OpenRecording(DirectoryInfo directory);

        /// <summary>
        /// initializes export dialog
        /// </summary>
        /// <param name="show">True if dialog should be shown</param>
        void initExport(bool show);

        /// <summary>
        /// Starts an export with a context
        /// </summary>
        /// <param name="context">Export method context</param>
        void startExport(ref IExportMethodContext context);

        /// <summary>
        /// Set the statusmessage
        /// </summary>
        /// <param name="status">statusstring to print</param>
        void SetSatusMessage(string status);

        /// <summary>
        /// Exits the program
        /// </summary>
        void Exit();
    }
}
