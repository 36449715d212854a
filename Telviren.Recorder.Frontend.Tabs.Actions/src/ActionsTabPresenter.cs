/*
 * Keeps the Actions tab in step with the recorder client. Connecting requests the grabber plugin
 * list and the grabber instance list, and each pipeline state change asks for the instances again.
 * Instance results are filtered to the "Action" plugin and handed to the view. A view button click
 * looks up its grabber's plugin and sets that plugin's first runtime property to its default
 * value. Clicks are ignored until the plugin list has arrived.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Networking.EventArgs;
using System;
using System.Linq;
using System.Collections.Generic;
using Telviren.Recorder.Frontend.Core.Utilities;

namespace Telviren.Recorder.Frontend.Tabs.Actions
{
    public class ActionsTabPresenter : Presenter<ActionsTab>
    {
        #region Fields

        private ActionsTabButtonBar _buttonBar;
        /// <summary>
        /// Stays null until the first plugin list arrives, and each later list replaces it.
        /// </summary>
        private List<IGrabberPlugin> _plugins; 

        private GrabberPropertiesManager _propertiesManager;
        #endregion
        #region Constructors

        /// <summary>
        /// All handlers are attached here, and this class never detaches them.
        /// </summary>
        public ActionsTabPresenter(ActionsTab view, IApplication application, ActionsTabButtonBar buttonBar)
            : base(view, application)
        {
            _buttonBar = buttonBar;

            application.RecorderClient.ListGrabberInstancesCompleted += new GenericEventHandler<IListGrabberInstancesCompletedEventArgs>(this.RecorderClient_ListGrabberInstancesCompleted);
            application.RecorderClient.Connected += new EventHandler(this.RecorderClient_Connected);
            // A pipeline state change only re-requests the instance list; the view updates when
            // that request completes.
            application.RecorderClient.NewPipelineState += (s, a) => this.RefreshActions();
            application.RecorderClient.ListGrabberPluginsCompleted += new GenericEventHandler<IListGrabberPluginsCompletedEventArgs>(this.RecorderClient_ListGrabberPluginsCompleted);
            view.ButtonClicked += this.OnButtonClicked;
        }
        #endregion

        private void OnButtonClicked(object sender, EventArgs e)
        {
            // The sender must be a Button, or the cast throws.
            var control = (System.Windows.Forms.Button)sender;

            // The button's Tag carries the grabber instance; any other Tag makes the click a
            // no-op.
            var grabber = control.Tag as GrabberInstance;
            if (grabber == null || _plugins == null)
                return;
            // Plugins are matched by exact name, and the first match wins.
            var plugin = _plugins.FirstOrDefault(x => x.Name == grabber.GrabberPluginName);
            if (plugin == null)
                return;

            // Only the first runtime-available property is set. If a plugin lists a design-time
            // property and then two runtime ones, the first runtime one is used.
            var property = plugin.Properties.FirstOrDefault(x => x.Availability == PropertyAvailability.Runtime);
            if (property == null)
                return;

            base.Application.RecorderClient.SetGrabberPropertyValueAsync(grabber.Name, property.Name, property.DefaultValue);
        }

        #region Event Handlers

        private void RecorderClient_Connected(object sender, EventArgs e)
        {
            // The presenter is passed as the request's state object.
            base.Application.RecorderClient.ListGrabberPluginsAsync(this);
            this.RefreshActions();
         
        }
   
        private void RecorderClient_ListGrabberPluginsCompleted(object sender, IListGrabberPluginsCompletedEventArgs e)
        {
            // ToList copies the result, so later clicks search a fixed list.
            _plugins = e.Result.ToList();
            _propertiesManager = new GrabberPropertiesManager(base.Application.RecorderClient, _plugins);
        }

        #endregion

        #region Private Members

        private void RefreshActions()
        {
            base.Application.RecorderClient.ListGrabberInstancesAsync(this);
        }

        #endregion

        #region Presenter Members

        protected override void OnViewLoad(object sender, EventArgs e)
        {
            base.OnViewLoad(sender, e);

        }

        #endregion

        private void RecorderClient_ListGrabberInstancesCompleted(object sender, IListGrabberInstancesCompletedEventArgs e)
        {
            // A null result leaves the view showing its previous list.
            if (e.GrabberInstances == null)
                return;

            // Where is deferred, so the filter runs when the view enumerates the sequence.
            var grabberInstances = e.GrabberInstances.Where(x => x.GrabberPluginName == "Action");

            base.View.UpdateActionsList(grabberInstances);

        }
    }
}
