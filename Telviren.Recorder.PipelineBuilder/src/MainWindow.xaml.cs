/*
 * Code-behind for the pipeline builder window, which wires the WPF view to a Controller and relays
 * recorder state into bindable properties. The constructor creates the Controller, passing this
 * window, and a DiscoveredDevicesController, subscribes to the controller's connection events, and
 * hands the controller to the designer canvas. Three bool dependency properties (Connected,
 * RecorderIsReady, RecorderIsRunning) hold recorder state; their wrappers marshal to the UI thread
 * so controller and client callbacks can set them from any thread. Toolbar handlers gather the
 * canvas's DesignerItem and Connection descendants and pass them to the controller to save, export
 * or send. Recorder client completion events are subscribed on connect and removed on disconnect,
 * and they update the running flag and the record icon.
 */
using Telviren.Recorder.PipelineBuilder.Components;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Xml.Serialization;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.Recorder.PipelineBuilder.Interfaces;
using Telviren.Recorder.PipelineBuilder.Data;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK;
using Telviren.SDK.Recorder.Data;
using System.Windows.Threading;
using System.Windows.Data;
using Telviren.SDK.Recorder;
using System.Windows.Media.Media3D;
using System.ComponentModel;
using Telviren.Recorder.ControlMessages;
using Telviren.Recorder.PipelineBuilder.Upgrade;
using GrabberPlugin = Telviren.SDK.Recorder.Data.GrabberPlugin;
using PipelineComponentPlugin = Telviren.SDK.Recorder.Data.PipelineComponentPlugin;

namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IMainWindow, INotifyPropertyChanged
    {

        /// <summary>
        /// Defaults to false; its change callback raises PropertyChanged for
        /// CanLoadPipelineFromServer so bindings on that plain property re-read it whenever the
        /// connection state flips.
        /// </summary>
        public static readonly DependencyProperty ConnectedProperty =
            DependencyProperty.Register("Connected", typeof(bool), typeof(MainWindow),
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnConnectedChanged)));


        /// <summary>
        /// Defaults to false and has no change callback; set to true only when a pipeline send
        /// completes without error.
        /// </summary>
        public static readonly DependencyProperty RecorderIsReadyProperty =
            DependencyProperty.Register("RecorderIsReady", typeof(bool), typeof(MainWindow),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Defaults to false; set true by StartCompleted and cleared by StopCompleted or on
        /// disconnect.
        /// </summary>
        public static readonly DependencyProperty RecorderIsRunningProperty =
            DependencyProperty.Register("RecorderIsRunning", typeof(bool), typeof(MainWindow),
            new FrameworkPropertyMetadata(false));


        /// <summary>
        /// Created once in the constructor and shared with the designer canvas and the devices
        /// controller, so all of them act on the same connection.
        /// </summary>
        Controller _controller;
        DiscoveredDevicesController _discoveredDevicesController;

        public event PropertyChangedEventHandler PropertyChanged;
        public DiscoveredDevicesController DiscoveredDevicesController
        {
            get
            {
                return _discoveredDevicesController;
            }
        }
        public IController Controller
        {
            get { return _controller; }
        }


        /// <summary>
        /// GetValue may only run on the window's own thread, so a call from another thread blocks
        /// in Dispatcher.Invoke until the UI thread has read the value.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (this.Dispatcher.CheckAccess() == false)
                {
                    return this.Dispatcher.Invoke(() =>
                    {
                        return (bool)this.GetValue(ConnectedProperty);
                    });
                }
                else
                {
                    return (bool)this.GetValue(ConnectedProperty);
                }

            }
            // Off the UI thread, the setter calls itself through Dispatcher.Invoke; that nested
            // call passes CheckAccess and does the SetValue. Invoke is synchronous, so the value
            // is set before the setter returns.
            set
            {
                if (this.Dispatcher.CheckAccess() == false)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.Connected = value;
                    }));
                }
                else
                {
                    this.SetValue(ConnectedProperty, value);
                }
            }
        }

        /// <summary>
        /// Always false; it only appears in a change notification because OnConnectedChanged raises
        /// PropertyChanged for it.
        /// </summary>
        public bool CanLoadPipelineFromServer
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Same thread marshalling as Connected: reads off the UI thread are routed through a
        /// blocking Dispatcher.Invoke.
        /// </summary>
        public bool RecorderIsReady
        {
            get
            {
                if (this.Dispatcher.CheckAccess() == false)
                {
                    return this.Dispatcher.Invoke(() =>
                    {
                        return (bool)this.GetValue(RecorderIsReadyProperty);
                    });
                }
                else
                {
                    return (bool)this.GetValue(RecorderIsReadyProperty);
                }
            }
            // Written from OnRecoderIsReady, which can run off the UI thread, hence the re-entrant
            // Invoke.
            set
            {
                if (this.Dispatcher.CheckAccess() == false)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.RecorderIsReady = value;
                    }));
                }
                else
                {
                    this.SetValue(RecorderIsReadyProperty, value);
                }
            }
        }

        /// <summary>
        /// Same marshalling pattern; written from the recorder client's start and stop completion
        /// handlers.
        /// </summary>
        public bool RecorderIsRunning
        {
            get
            {
                if (this.Dispatcher.CheckAccess() == false)
                {
                    return this.Dispatcher.Invoke(() =>
                    {
                        return (bool)this.GetValue(RecorderIsRunningProperty);
                    });
                }
                else
                {
                    return (bool)this.GetValue(RecorderIsRunningProperty);
                }

            }
            set
            {
                if (this.Dispatcher.CheckAccess() == false)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.RecorderIsRunning = value;
                    }));
                }
                else
                {
                    this.SetValue(RecorderIsRunningProperty, value);
                }
            }
        }

        /// <summary>
        /// Order matters: the controller must exist before InitializeComponent builds
        /// MyDesignerCanvas and before it is assigned to the canvas, and DataContext is set first
        /// so bindings created by InitializeComponent resolve against this window.
        /// </summary>
        public MainWindow()
        {
            this.DataContext = this;

            _controller = new Controller(this);
            _discoveredDevicesController = new DiscoveredDevicesController(this._controller);

            // Subscribed before any Connect call, so the first connection already toggles
            // Connected and wires the client events.
            _controller.Connected += OnConnected;
            _controller.Disconnected += OnDisconnected;
            _controller.RecorderIsReady += OnRecoderIsReady;


            InitializeComponent();

            // Connect controller to UI canvas
            MyDesignerCanvas.Controller = _controller;
                                    

            // Points the toolbar's bindings at the window properties (Connected, RecorderIsRunning
            // and the rest), whatever DataContext the XAML assigns.
            ToolBar.DataContext = this;


            // Handle errors in property grid (those are not triggered for some reason)
            Validation.AddErrorHandler(this.propertyGrid1, OnError);
        }

        /// <summary>
        /// Subscribed in OnConnected; the flag's setter marshals to the UI thread if the event
        /// arrives on another thread.
        /// </summary>
        private void StartCompleted(object sender, IAsyncCompletedEventArgs e)
        {
            this.RecorderIsRunning = true;
        }

        private void StopCompleted(object sender, IAsyncCompletedEventArgs e)
        {
            RecorderIsRunning = false;
        }


        /// <summary>
        /// Switches the record button icon back to the pause image; Dispatcher.Invoke blocks the
        /// caller until the UI thread runs the update at ContextIdle priority.
        /// </summary>
        private void StopRecordingCompleted(object sender, IStopRecordingCompletedEventArgs e)
        {
            
            this.Dispatcher.Invoke(() =>
            {
                RecordImage.Source = MainWindow.LoadBitmapFromResource("Resources/movie_pause.png");

            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Shows the record image once recording has started, using the same blocking ContextIdle
        /// dispatch as StopRecordingCompleted.
        /// </summary>
        private void StartRecordingCompleted(object sender, IStartRecordingCompletedEventArgs e)
        {   
            this.Dispatcher.Invoke(() =>
            {
                RecordImage.Source = MainWindow.LoadBitmapFromResource("Resources/movie_record.png");
            }, DispatcherPriority.ContextIdle);
        }


        #region Event Handling

        /// <summary>
        /// Static because the dependency property metadata needs a static callback; d is the
        /// MainWindow instance whose Connected value changed, and it is passed as the sender.
        /// </summary>
        private static void OnConnectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = ((MainWindow)d).PropertyChanged;
            if (handler != null)
            {
                handler(
                    d,
                    new PropertyChangedEventArgs("CanLoadPipelineFromServer"));
            }

        }

        /// <summary>
        /// From the binding that failed, takes the property grid's PropertyItem and marks that
        /// item's Value binding invalid with the same error, so the error stays shown on the grid
        /// row.
        /// </summary>
        private void OnError(object sender, ValidationErrorEventArgs e)
        {
            // Sadly the Error for the property is triggered when the validation is done, however it gets immediately cleared
            var bindingExpr = e.Error.BindingInError as BindingExpression;
            var pi = bindingExpr.DataItem as Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem;

            // get the expression we need to mark valid/invalid
            BindingExpression valueBindingExpression = pi.GetBindingExpression(Xceed.Wpf.Toolkit.PropertyGrid.CustomPropertyItem.ValueProperty);
            Validation.MarkInvalid(valueBindingExpression, e.Error);
            var hasError = Validation.GetHasError(pi);

        }

        /// <summary>
        /// Clears the state flags and removes the four recorder client handlers added in
        /// OnConnected, so a later reconnect does not attach each handler a second time.
        /// </summary>
        private void OnDisconnected(object sender, EventArgs e)
        {
            Connected = false;
            RecorderIsRunning = false;


            _controller.RecorderClient.StartCompleted -= StartCompleted;
            _controller.RecorderClient.StopCompleted -= StopCompleted;
            _controller.RecorderClient.StopRecordingCompleted -= StopRecordingCompleted;
            _controller.RecorderClient.StartRecordingCompleted -= StartRecordingCompleted;
        }

        /// <summary>
        /// Each Connected event adds one subscription per handler; the matching removal in
        /// OnDisconnected keeps the count at one per connection.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            Connected = true;


            _controller.RecorderClient.StartCompleted += StartCompleted;
            _controller.RecorderClient.StopCompleted += StopCompleted;
            _controller.RecorderClient.StopRecordingCompleted += StopRecordingCompleted;
            _controller.RecorderClient.StartRecordingCompleted += StartRecordingCompleted;
        }

        /// <summary>
        /// Ready is true only when the send finished with no error; on error the text is shown in a
        /// message box, and in both cases the record icon is reset to the pause image.
        /// </summary>
        private void OnRecoderIsReady(object sender, ISendPipelineToRecorderCompletedEventArgs e)
        {
            RecorderIsReady = e.Error == null;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.ToString());
            }

            this.Dispatcher.Invoke(() =>
            {
                RecordImage.Source = MainWindow.LoadBitmapFromResource("Resources/movie_pause.png");
            }, DispatcherPriority.ContextIdle);
        }

        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            _controller.Connect();
        }


        /// <summary>
        /// Marshals to the UI thread, then appends one toolbox Grid per factory, built from the
        /// application's resources. The factory is stored in Tag so it stays reachable from its
        /// toolbox entry; entries are only appended, and ClearToolboxItems empties the list.
        /// </summary>
        internal void AddToolboxItems(IEnumerable<IPipelineComponentDesignerItemFactory> toolboxItems)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.AddToolboxItems(toolboxItems);
                });
            }
            else
            {
                foreach (var toolboxItem in toolboxItems)
                {
                    var item = toolboxItem.CreateToolboxItem(Application.Current.Resources);
                    item.Tag = toolboxItem;
                    ComponentToolBox.Items.Add(item);
                }
            }


        }

        /// <summary>
        /// The foreach casts each IGrabberPlugin to the concrete GrabberPlugin type, so any other
        /// implementation throws InvalidCastException. Each entry keeps its plugin in Tag.
        /// </summary>
        internal void AddGrabberToolboxItems(IEnumerable<IGrabberPlugin> grabberPlugins)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.AddGrabberToolboxItems(grabberPlugins);
                });
            }
            else
            {
                foreach (GrabberPlugin toolboxItem in grabberPlugins)
                {
                    var item = ContentFactory.CreateCanvasItem(toolboxItem);
                    item.Tag = toolboxItem;

                    GrabberToolbox.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Adds every plugin except the one whose Name is exactly "GrabberReader" (a case-sensitive
        /// comparison); as with grabbers, each item must be the concrete PipelineComponentPlugin or
        /// the cast throws.
        /// </summary>
        internal void AddPipelineComponentToolboxItems(IEnumerable<IPipelineComponentPlugin> plugins)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.AddPipelineComponentToolboxItems(plugins);
                });
            }
            else
            {
                foreach (PipelineComponentPlugin toolboxItem in plugins)
                {
                    if (toolboxItem.Name != "GrabberReader")
                    {
                        var item = ContentFactory.CreateCanvasItem(toolboxItem);
                        item.Tag = toolboxItem;
                        ComponentToolBox.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Closing the window calls the controller's Exit.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            _controller.Exit();
        }

        /// <summary>
        /// Forwards a key only when focus is inside the designer canvas or on its scroll viewer, so
        /// keys typed into other controls, such as the property grid, do not reach the controller.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            var focusedElement = FocusManager.GetFocusedElement(this);
            var hasFocus = focusedElement is DependencyObject &&
                (UtilityMethods.FindAncestor<DesignerCanvas>((DependencyObject)focusedElement) != null ||
                 focusedElement == DesignerScrollViewer);

            if (hasFocus)
            {
                _controller.OnKeyPressed(e);
            }
        }

        /// <summary>
        /// Writes the canvas's current items and connections to a .serialhrp file; nothing happens
        /// if the dialog is cancelled, because ShowDialog then returns false or null.
        /// </summary>
        private void ExportPipelineMessageButton_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".serialhrp";
            dlg.Filter = "Telviren Recorder Serial Pipeline|*.serialhrp";

            // Display SaveFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();

            if (result == true)
            {
                IEnumerable<DesignerItem> designerItems = MyDesignerCanvas.FindDescendants<DesignerItem>();
                IEnumerable<Connection> connections = MyDesignerCanvas.FindDescendants<Connection>();

                MyDesignerCanvas.Focus();
                _controller.SaveSerialPipeline(dlg.FileName, designerItems, connections);
            }
        }

        /// <summary>
        /// Same flow as the export, but through SavePipeline and the .hrp format.
        /// </summary>
        private void SavePipelineButton_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".hrp";
            dlg.Filter = "Telviren Recorder Pipeline|*.hrp";

            // Display SaveFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();

            if (result == true)
            {
                IEnumerable<DesignerItem> designerItems = MyDesignerCanvas.FindDescendants<DesignerItem>();
                IEnumerable<Connection> connections = MyDesignerCanvas.FindDescendants<Connection>();

                MyDesignerCanvas.Focus();
                _controller.SavePipeline(dlg.FileName, designerItems, connections);
            }
        }

        /// <summary>
        /// Load and Import differ only in the bool passed to LoadPipeline: true here, false in
        /// ImportButton_Click.
        /// </summary>
        private void LoadPipelineButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Telviren Recorder Pipeline|*.hrp";

            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();

            if (result == true)
            {
                _controller.LoadPipeline(dlg.FileName, true);
            }
        }

        private void LoadPipelineFromServerButton_Click(object sender, RoutedEventArgs e)
        {
            _controller.LoadPipelineFromServer();
        }

        /// <summary>
        /// Opens the same .hrp filter as Load, but calls LoadPipeline with false.
        /// </summary>
        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Telviren Recorder Pipeline|*.hrp";

            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();

            if (result == true)
            {
                _controller.LoadPipeline(dlg.FileName, false);
            }
        }

        /// <summary>
        /// Sends every DesignerItem and Connection on the canvas; the completion arrives as
        /// ISendPipelineToRecorderCompletedEventArgs in OnRecoderIsReady.
        /// </summary>
        private void SendPipelineButton_Click(object sender, RoutedEventArgs e)
        {
            _controller.SendPipeline(MyDesignerCanvas.FindDescendants<DesignerItem>(), MyDesignerCanvas.FindDescendants<Connection>());
        }

        private void RecorderStart_Click(object sender, RoutedEventArgs e)
        {
            _controller.RecorderStart();
        }

        private void RecorderStop_Click(object sender, RoutedEventArgs e)
        {
            _controller.RecorderStop();
        }

        private void Record_Click(object sender, RoutedEventArgs e)
        {
            _controller.Record();
        }




        #endregion

        /// <summary>
        /// Marshals to the UI thread like the Add methods, then empties both toolbox lists so a
        /// fresh set of plugins can be added.
        /// </summary>
        internal void ClearToolboxItems()
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.ClearToolboxItems();
                }));
            }
            else
            {
                this.ComponentToolBox.Items.Clear();
                this.GrabberToolbox.Items.Clear();
            }
        }

        /// <summary>
        /// Searches the whole window, not only the canvas, for GrabberDesignerItem elements and
        /// opens a modal dialog over that list.
        /// </summary>
        private void GenerateHsf_Click(object sender, RoutedEventArgs e)
        {
            List<GrabberDesignerItem> items = this.FindDescendants<GrabberDesignerItem>().ToList();

            HsfGeneratorDialog hsfGeneratorDialog = new HsfGeneratorDialog(items);
            hsfGeneratorDialog.ShowDialog();
        }

        private void NewPipelineButton_Click(object sender, RoutedEventArgs e)
        {
            _controller.NewPipeline();
        }

        /// <summary>
        /// Discovery starts only when the controller already has a RecorderClient; otherwise
        /// expanding the panel does nothing.
        /// </summary>
        private void devicesExpander_Expanded(object sender, RoutedEventArgs e)
        {
            if (_controller.RecorderClient != null)
            {
                _controller.RecorderClient.DiscoverDevicesAsync(this);
            }
        }

        private void RecorderClient_DiscoverDevicesCompleted(object sender, IDiscoverDevicesCompletedEventArgs e)
        {
        }

        #region DynamicResources

        public static BitmapImage LoadBitmapFromResource(string pathInApplication, Assembly assembly = null)
        {
            // GetCallingAssembly returns the assembly of the method that called this one, so
            // callers from other assemblies get their own resources by default.
            if (assembly == null)
            {
                assembly = Assembly.GetCallingAssembly();
            }

            // Strips one leading slash so the "component/" separator is not doubled. An empty path
            // throws IndexOutOfRangeException here.
            if (pathInApplication[0] == '/')
            {
                pathInApplication = pathInApplication.Substring(1);
            }

            string uriPath = @"pack://application:,,,/" + assembly.GetName().Name + ";component/" + pathInApplication;

            return new BitmapImage(new Uri(uriPath, UriKind.Absolute));
        }


        #endregion
    }
}
