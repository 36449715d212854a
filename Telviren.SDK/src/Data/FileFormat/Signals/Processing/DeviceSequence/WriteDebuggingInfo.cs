/*
 * When the configuration is verbose, makes sure a sequence subfolder exists under the recording
 * path, joined with a backslash separator. Otherwise it does nothing.
 */
using System.IO;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence
{
    public class WriteDebuggingInfo: IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            if (signal.FrameBuilderConfiguration.Verbose)
            {
                DirectoryInfo di = new DirectoryInfo(string.Format("{0}\\sequence", signal.RecordingInfo.Path));
                if (!di.Exists)
                {
                    di.Create();
                }
            }
        }
    }
}
