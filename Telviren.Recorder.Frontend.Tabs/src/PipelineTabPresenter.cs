/*
 * Connects the pipeline tab to the recorder client. When the client connects, the presenter
 * requests the current pipeline and both plugin lists. Each reply is passed to the view. A
 * two-second UI timer polls connection statistics. Sending a pipeline file leads to a start
 * request once the send completes. Each state change causes the pipeline to be fetched and redrawn
 * again. Requests pass the presenter as user state, so the pipeline and send handlers can ignore
 * replies meant for other callers. Dispose stops the timer and detaches every handler added in the
 * constructor.
 */
using Telviren.Recorder.ControlMessages;
using ProtoBuf;
using System;
using System.IO;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core;
using Interfaces = Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs
{
    public class PipelineTabPresenter : Presenter<PipelineTab>, IDisposable
    {
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and the handlers can touch the view
        /// directly.
        /// </summary>
        private Timer _timer = new Timer();
        private Frontend.Tabs.PipelineTabButtonBar _buttonBar;
        public PipelineTabPresenter(PipelineTab view, Interfaces.IApplication application, Frontend.Tabs.PipelineTabButtonBar buttonBar)
            : base(view, application)
        {
            _buttonBar = buttonBar;
            buttonBar.SendPipelineButtonClick += buttonBar_SendPipelineButtonClick;
            buttonBar.ZoomInButtonClick += buttonBar_ZoomInButtonClick;
            buttonBar.ZoomOutButtonClick += buttonBar_ZoomOutButtonClick;

            // Every 2000 ms a statistics request is sent. The reply arrives through
            // GetConnectionStatisticsCompleted.
            _timer.Interval = 2000;
            _timer.Tick += OnTimerTick;
            _timer.Start();

            // Each subscription here is removed again in Dispose. A new handler must be added in
            // both places, or the client keeps the presenter alive.
            application.RecorderClient.SendPipelineToRecorderCompleted += RecorderClient_SendPipelineToRecorderCompleted;
            application.RecorderClient.NewPipelineState += RecorderClient_NewPipelineState;
            application.RecorderClient.Connected += RecorderClient_Connected;
            application.RecorderClient.GetPipelineCompleted += RecorderClient_GetPipelineCompleted;
            application.RecorderClient.ListGrabberPluginsCompleted += RecorderClient_ListGrabberPluginsCompleted;
            application.RecorderClient.ListPipelineComponentPluginsCompleted += RecorderClient_ListPipelineComponentPluginsCompleted;
            application.RecorderClient.GetConnectionStatisticsCompleted += RecorderClient_GetConnectionStatisticsCompleted;
        }

        void buttonBar_ZoomOutButtonClick(object sender, EventArgs e)
        {
            // A step of 1.5 points, the same amount one Ctrl+wheel notch gives at the default
            // three scroll lines.
            View.Zoom(-1.5f);
        }

        void buttonBar_ZoomInButtonClick(object sender, EventArgs e)
        {
            View.Zoom(1.5f);
        }

        void RecorderClient_GetConnectionStatisticsCompleted(object sender, SDK.Recorder.Interfaces.EventArgs.GetConnectionStatisticsCompletedEventArgs e)
        {
            // The user state is not checked here, so statistics requested by any caller reach the
            // view.
            View.SetConnectionStatistics(e.Statistics);
        }

        void OnTimerTick(object sender, EventArgs e)
        {
            Application.RecorderClient.GetConnectionStatisticsAsync(this);
        }

        void RecorderClient_ListPipelineComponentPluginsCompleted(object sender, SDK.Recorder.Networking.EventArgs.IListPipelineComponentsCompletedEventArgs e)
        {
            View.SetComponentPlugins(e.Result);
        }

        void RecorderClient_ListGrabberPluginsCompleted(object sender, SDK.Recorder.Networking.EventArgs.IListGrabberPluginsCompletedEventArgs e)
        {
            View.SetGrabberPlugins(e.Result);
        }

        void RecorderClient_GetPipelineCompleted(object sender, SDK.Recorder.Interfaces.EventArgs.GetPipelineCompletedEventArgs e)
        {
            // Only replies to this presenter's own request are shown. A null or empty payload
            // leaves the current drawing unchanged.
            if (e.UserState == this && e.SerializedPipeline != null && e.SerializedPipeline.Length > 0)
            {
                using (MemoryStream ms = new MemoryStream(e.SerializedPipeline))
                {
                    // The bytes are protobuf-encoded and decoded into a Pipeline message before
                    // drawing.
                    var pipeline = Serializer.Deserialize<Pipeline>(ms);
                    View.ShowPipeline(pipeline);
                }
            }
        }

        void RecorderClient_SendPipelineToRecorderCompleted(object sender, SDK.Recorder.Interfaces.EventArgs.ISendPipelineToRecorderCompletedEventArgs e)
        {
            // Sending alone does not run the pipeline. The start request is issued only after this
            // presenter's own send completes.
            if (e.UserState == this)
            {
                Application.RecorderClient.StartPipelineAsync(this);
            }
        }

        void RecorderClient_NewPipelineState(object sender, SDK.Recorder.Interfaces.EventArgs.INewPipelineStateEventArgs e)
        {
            // A pipeline sent or started changes the state: the recorder's pipeline is drawn again.
            Application.RecorderClient.GetPipelineAsync(this);
        }

        void RecorderClient_Connected(object sender, EventArgs e)
        {
            // Connecting triggers the first fetch of the pipeline and of both plugin lists, which
            // feed the component palette.
            Application.RecorderClient.GetPipelineAsync(this);
            Application.RecorderClient.ListGrabberPluginsAsync(this);
            Application.RecorderClient.ListPipelineComponentPluginsAsync(this);
        }

        void buttonBar_SendPipelineButtonClick(object sender, EventArgs e)
        {
            var ofd = new OpenFileDialog();
            ofd.Filter = "Telviren Recorder Pipeline (*.hrp)|*.hrp";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The file path is handed to the client rather than its contents. The completion
                // event, carrying this presenter as state, triggers the start.
                Application.RecorderClient.SendPipelineToRecorder(ofd.FileName, this);
            }
        }

        public void Dispose()
        {
            // The timer is released and the handlers added to the client and the button bar are
            // detached.
            _timer.Dispose();

            _buttonBar.SendPipelineButtonClick -= buttonBar_SendPipelineButtonClick;
            _buttonBar.ZoomInButtonClick -= buttonBar_ZoomInButtonClick;
            _buttonBar.ZoomOutButtonClick -= buttonBar_ZoomOutButtonClick;

            Application.RecorderClient.SendPipelineToRecorderCompleted -= RecorderClient_SendPipelineToRecorderCompleted;
            Application.RecorderClient.NewPipelineState -= RecorderClient_NewPipelineState;
            Application.RecorderClient.Connected -= RecorderClient_Connected;
            Application.RecorderClient.GetPipelineCompleted -= RecorderClient_GetPipelineCompleted;
            Application.RecorderClient.ListGrabberPluginsCompleted -= RecorderClient_ListGrabberPluginsCompleted;
            Application.RecorderClient.ListPipelineComponentPluginsCompleted -= RecorderClient_ListPipelineComponentPluginsCompleted;
            Application.RecorderClient.GetConnectionStatisticsCompleted -= RecorderClient_GetConnectionStatisticsCompleted;
        }
    }
}
