/*
 * Wires the settings tab and its button bar to the recorder client. Button clicks and view events
 * become asynchronous client requests, and the client's completion events update the view. Two
 * kinds of request carry a user state so that their completions can be told apart: this presenter
 * for property changes, and the new folder's path for directory creation. The completion handlers
 * change the view only when no error is reported. The property handler is the exception: it
 * refreshes on any completion of its own requests.
 */
using System;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// Carries the settings tab's and its button bar's requests to the recorder, and the recorder's
    /// answers back to the tab.
    /// </summary>
    public class SettingsTabPresenter : Presenter<SettingsTab>
    {
        private readonly SettingsButtonBar _buttonBar;

        public SettingsTabPresenter(SettingsTab view, IApplication application, SettingsButtonBar buttonBar)
            : base(view, application)
        {
            _buttonBar = buttonBar;
            // Apply starts with the view's pending-changes state and then follows it through
            // HasPendingChangesChanged.
            _buttonBar.ApplyButtonEnabled = View.HasPendingChanges;
            _buttonBar.ApplyButtonClick += (s, e) => View.CommitPendingChanges();
            _buttonBar.CreateDirectoryClick += (s, e) => View.ShowCreateNewFolderInterface();
            _buttonBar.RefreshButtonClick += (s, e) => View.RefreshRecordingLocations();
            // The request passes the night-mode button's checked state as it is at the time of the
            // click.
            _buttonBar.ToggleDayNightButtonClick += (s, e) => Application.RecorderClient.ToggleDayNightAsync(_buttonBar.NightModeChecked);

            View.HasPendingChangesChanged += (s, e) => _buttonBar.ApplyButtonEnabled = View.HasPendingChanges;
            View.NewRecordingLocationSelected += OnNewRecordingLocationSelected;
            // The path is also passed as the user state, so that OnCreateDirectoryCompleted can
            // read it back.
            View.CreateDirectory += (s, e) => Application.RecorderClient.CreateDirectoryAsync(e.Path, e.Path);
            View.DeletePathClick += (s, e) => Application.RecorderClient.DeletePathAsync(e.Path);

            var client = Application.RecorderClient;
            client.Connected += OnConnected;
            client.GetRecordingNameCompleted += OnGetRecordingNameCompleted;
            client.SetRecordingNameCompleted += OnSetRecordingNameCompleted;
            client.CreateDirectoryCompleted += OnCreateDirectoryCompleted;
            client.DeletePathCompleted += OnDeletePathCompleted;
            client.SetComponentPropertyValueCompleted += OnSetComponentPropertyValueCompleted;
        }

        private void OnConnected(object sender, EventArgs e)
        {
            // This runs on each Connected event, so the name and the locations are fetched again
            // whenever the client connects.
            Application.RecorderClient.GetRecordingNameAsync(this);
            View.RefreshRecordingLocations();
        }

        /// <summary>
        /// Every component recording at the chosen location is moved to the new folder.
        /// </summary>
        private void OnNewRecordingLocationSelected(object sender, SettingsTab.NewRecordingLocationSelectedEventArgs e)
        {
            foreach (var componentName in e.ComponentNames)
            {
                // Sends one request per component, each tagged with this presenter. Each
                // completion triggers its own refresh, so three components refresh the locations
                // three times.
                Application.RecorderClient.SetComponentPropertyValueAsync(componentName, "RecordingLocation", e.NewPath, this);
            }
        }

        private void OnSetComponentPropertyValueCompleted(object sender, ISetComponentPropertyValueCompletedEventArgs e)
        {
            // Completions of requests sent by others carry a different state and are ignored.
            if (e.UserState == this)
            {
                View.RefreshRecordingLocations();
            }
        }

        private void OnGetRecordingNameCompleted(object sender, IGetRecordingNameCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                View.RecordingName = e.RecordingName;
            }
        }

        private void OnSetRecordingNameCompleted(object sender, ISetRecordingNameCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                View.RecordingName = e.NewRecordingName;
            }
        }

        /// <summary>
        /// The new folder is listed and selected; its path travels as the request's user state.
        /// </summary>
        private void OnCreateDirectoryCompleted(object sender, ICreateDirectoryCompletedEventArgs e)
        {
            var path = e.UserState as string;
            // A user state that is not a string gives null, and then nothing is selected.
            if (e.Error == null && path != null)
            {
                View.SelectDirectory(path);
            }
        }

        private void OnDeletePathCompleted(object sender, IDeletePathCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                View.DeleteNodeForPath(e.Path);
            }
        }
    }
}
