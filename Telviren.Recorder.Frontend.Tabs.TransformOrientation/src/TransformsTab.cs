/*
 * User control for the transforms tab: a combo box of transform component names above a cell
 * holding the control for the selected component. When the presenter reports new transforms, the
 * combo box is rebound. The resulting selection change swaps in a fresh control from the presenter
 * and raises ViewChanged. The presenter then requests property values, which arrive through
 * UpdateValues and go into the current control. Calls that arrive off the UI thread are marshalled
 * onto it before any control is touched.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Telviren.SDK.Recorder.Interfaces;
using System.Collections.Generic;
using Telviren.SDK.Recorder.Interfaces.Enumerations;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Networking.EventArgs;
using Telviren.Recorder.Frontend.Core;
using Telviren.SDK.Recorder.Networking;
using IComponentInstance = Telviren.SDK.Recorder.Interfaces.IPipelineComponentInstance;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Tabs.TabProperties;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Tabs.TransformOrientation.Views;

namespace Telviren.Recorder.Frontend.Tabs.TransformOrientation
{
    /// <summary>
    /// This class represents the TransformsTab
    /// </summary>
    public partial class TransformsTab : UserControlView, IView
    {
        IApplication _application;
        ITabPresenter _dockedPresenter;
        TransformsPresenter _transformsPresenter;
        /// <summary>
        /// The control shown in row 1 of the table; it stays null until the first selection.
        /// </summary>
        Control _currentView = null; 

        public event EventHandler ViewChanged;

        /// <summary>
        /// The currently selected component name
        /// </summary>
        public string SelectedComponentName
        {
            get
            {
                try
                {
                    // The presenter can read this from a recorder callback thread, so the value is
                    // fetched on the UI thread. Any exception gives null rather than propagating
                    // to the caller.
                    if (InvokeRequired)
                        return (string)Invoke((Func<string>)delegate { return (string)comboBox1.SelectedItem; });

                    return (string)comboBox1.SelectedItem;
                }
                catch (Exception)
                {
                    return null;
                }

            }
        }


        /// <summary>
        /// Create a new TransformsTab
        /// </summary>
        public TransformsTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates a new TransformsTab instance for full screen
        /// </summary>
        /// <param name="application">The main application</param>
        /// <param name="dockedPresenter">The presenter that contains the tab</param>
        public TransformsTab(IApplication application, ITabPresenter dockedPresenter)
            : this(application)
        {
            // Runs after the this(application) chain, so the presenter already exists; the docked
            // presenter is only stored here.
            _dockedPresenter = dockedPresenter;
        }

        /// <summary>
        /// Create a new TransformTab instance
        /// </summary>
        /// <param name="application">The main application</param>
        public TransformsTab(IApplication application)
            : this()
        {
            _application = application;
            // This runs after InitializeComponent, so comboBox1 exists before any transforms list
            // can arrive.
            Presenter = _transformsPresenter = new TransformsPresenter(this, application);
            _transformsPresenter.TransformsChangedEvent += _transformsPresenter_TransformsChangedEvent;
        }

        void _transformsPresenter_TransformsChangedEvent(Dictionary<string, TransformType> transforms)
        {
            UpdateCombobox(transforms);
        }

        void UpdateCombobox(Dictionary<string, TransformType> transforms)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the caller until the rebinding finishes on the UI thread.
                Invoke(new MethodInvoker(
                    () =>
                            UpdateCombobox(transforms)));
                return;
            }
            
            // Rebinding replaces all items with a new list of the current names; the selection
            // change this causes drives UpdateView.
            comboBox1.DataSource = transforms.Select(x=>x.Key).ToList();
        }

        private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Any exception from building or swapping the view is swallowed, so it never
                // leaves the event handler.
                UpdateView((string)comboBox1.SelectedItem);
            }
            catch (Exception)
            {
            }
        }

        void UpdateView(string comp)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the call, unlike the synchronous Invoke in UpdateCombobox, so
                // a caller on another thread does not wait.
                BeginInvoke(new MethodInvoker(
                    () =>
                            UpdateView(comp)));
                return;
            }

            // The new control is added before the old one is disposed, so row 1 is never left
            // empty while the two are swapped.
            var oldControl = _currentView;
            _currentView = _transformsPresenter.GetControl(comp);
            tableLayoutPanel1.Controls.Add(_currentView, 0, 1);
            _currentView.Dock = DockStyle.Fill;

            if (oldControl != null)
                oldControl.Dispose();

            // Copying the handler to a local keeps an unsubscription between the null check and
            // the call from nulling it.
            var handler = ViewChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        internal void UpdateValues(Dictionary<string, List<object>> values)
        {
            // Values go only to a current control that implements ITransformView; if there is no
            // such control, they are dropped.
            var view = _currentView as ITransformView;
            if (view != null)
                view.UpdateValues(values);
        }
    }

}
