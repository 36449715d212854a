/*
 * Keeps the set of transform components known to the tab and fetches property values for the
 * component selected in the view. Each recorder connection, and each pipeline change to Stopped,
 * triggers a request for the component instance list. The reply adds every component that
 * StreamUtilities recognises to Transforms and raises TransformsChangedEvent, which the tab uses
 * to refill its combo box. A selection change, or a refresh click in a RotationControl, requests
 * property values for View.SelectedComponentName and passes this presenter as user state. The
 * reply is forwarded to the view only if it carries that state and still names the selected
 * component.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.Enumerations;
using System.Windows.Forms;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Networking;
using Telviren.SDK.Recorder.Networking.EventArgs;
using Telviren.Recorder.Frontend.Core;
using IComponentInstance = Telviren.SDK.Recorder.Interfaces.IPipelineComponentInstance;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Tabs.TabProperties;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Tabs.TransformOrientation.Views;

namespace Telviren.Recorder.Frontend.Tabs.TransformOrientation
{
    /// <summary>
    /// Contains the main logic for the Transforms Tab
    /// </summary>
    public class TransformsPresenter : Presenter<TransformsTab>
    {
        /// <summary>
        /// Method for updating the view
        /// </summary>
        public delegate void TransformsChanged(Dictionary<string, TransformType> trans);

        /// <summary>
        /// Create a new instance of the Presenter
        /// </summary>
        /// <param name="view">The view of the TransformsTab</param>
        /// <param name="application">The main application running</param>
        public TransformsPresenter(TransformsTab view, IApplication application)
            : base(view, application)
        {
            // Created before any event subscription, so the completion handler never finds it
            // null.
            Transforms = new Dictionary<string, TransformType>();
            
            //subscribe to some events
            Application.RecorderClient.NewPipelineState += RecorderClient_NewPipelineState;
            Application.RecorderClient.Connected += (s, a) => ReloadComponents();
            Application.RecorderClient.ListComponentInstancesCompleted += RecorderClient_ListComponentInstancesCompleted;
            Application.RecorderClient.GetComponentPropertyValuesCompleted += RecorderClient_GetComponentPropertyValuesCompleted;
            View.ViewChanged += View_ViewChanged;
        }

        private void View_ViewChanged(object sender, EventArgs e)
        {
            RefreshComponentProperties();
        }

        void RecorderClient_GetComponentPropertyValuesCompleted(object sender, IGetComponentPropertyValuesCompletedEventArgs e)
        {
            // Drops replies requested by other callers of the shared RecorderClient, and stale
            // replies. For example, if A is selected and its values are requested, then the user
            // switches to B, A's late reply is ignored.
            if (e.UserState != this || e.ComponentName != View.SelectedComponentName)
                return;

            View.UpdateValues(e.PropertyValues);
        }

        /// <summary>
        /// Returns the control for a given component
        /// </summary>
        /// <param name="comp">The name of the component</param>
        public Control GetControl(string comp)
        {
            // Builds a new RotationControl on every call. The caller places it and disposes the
            // previous one, and the refresh hook is attached only if the control implements
            // ITransformView.
            var control = new RotationControl(comp,this);
            var transformView = control as ITransformView;
            if (transformView != null)
            {
                transformView.RefreshClicked += OnViewRefreshClicked;
            }

            return control;
        }

        void OnViewRefreshClicked(object sender, EventArgs e)
        {
            RefreshComponentProperties();
        }

        private void RefreshComponentProperties()
        {
            // Passing this as user state is what lets
            // RecorderClient_GetComponentPropertyValuesCompleted recognise its own reply.
            Application.RecorderClient.GetComponentPropertyValuesAsync(View.SelectedComponentName, this);
        }
                
        /// <summary>
        /// Serialises list-completion handling, so updating Transforms and raising
        /// TransformsChangedEvent cannot interleave if two replies are handled at once.
        /// </summary>
        readonly object _lock = new object();

        /// <summary>
        /// Occurs when new transforms are created
        /// </summary>
        public event TransformsChanged TransformsChangedEvent;
               
        /// <summary>
        /// Entries are only added or overwritten by name and never removed here, so a component
        /// absent from a later listing stays in the dictionary.
        /// </summary>
        public Dictionary<string, TransformType> Transforms { get; private set; }

        /// <summary>
        /// Dispose of the presenter (empty)
        /// </summary>
        public new void Dispose()
        {
        }

        void RecorderClient_NewPipelineState(object sender, INewPipelineStateEventArgs e)
        {
            // Only Stopped triggers a reload; every other state is ignored.
            switch (e.State)
            {
                case PipelineState.Stopped:
                    ReloadComponents();
                    break;
            }
        }

        void ReloadComponents()
        {
            Application.RecorderClient.ListComponentInstancesAsync(this);
        }

        void RecorderClient_ListComponentInstancesCompleted(object sender, IListComponentInstancesCompletedEventArgs e)
        {
            lock (_lock)
            {
                foreach (var comp in e.Result)
                {                    
                    // Assigning by name means a repeated listing of the same component leaves one
                    // entry, not a duplicate.
                    if (StreamUtilities.IsTransformsComponent(comp))
                        Transforms[comp.Name] = TransformType.ROTATION;
                }

                // The live dictionary is passed, not a copy. Subscribers run while _lock is held;
                // the tab's handler marshals with a synchronous Invoke, so the lock is held until
                // the combo box is rebound.
                if (TransformsChangedEvent != null)
                    TransformsChangedEvent(Transforms);
            }
        }
    }

}
