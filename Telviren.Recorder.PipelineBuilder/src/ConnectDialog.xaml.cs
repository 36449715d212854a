/*
 * Modal dialog that collects a host name and a port, starting from "localhost" and 12345, and
 * reports OK or Cancel through DialogResult. Host and Port are dependency properties, and the
 * window is its own DataContext so its XAML can bind to them. The CLR setters also raise
 * PropertyChanged, but a binding that writes through the dependency property skips those setters.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// Interaction logic for ConnectDialog.xaml
    /// </summary>
    public partial class ConnectDialog : Window
    {
        public static readonly DependencyProperty HostProperty = DependencyProperty.Register("Host", typeof(string), typeof(ConnectDialog), new FrameworkPropertyMetadata("localhost"));
        public static readonly DependencyProperty PortProperty = DependencyProperty.Register("Port", typeof(int), typeof(ConnectDialog), new FrameworkPropertyMetadata(12345));

        public event PropertyChangedEventHandler PropertyChanged;

        public string Host
        {
            get { return (string)GetValue(HostProperty); }
            set 
            { 
                SetValue(HostProperty, value);
                OnPropertyChanged("Host");
            }
        }

        public int Port
        {
            get { return (int)GetValue(PortProperty); }
            set
            {
                SetValue(PortProperty, value);
                OnPropertyChanged("Port");
            }
        }

        public ConnectDialog()
        {
            InitializeComponent();
            // Without this, the XAML bindings would have no source for Host and Port.
            DataContext = this;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // A true DialogResult makes ShowDialog return true, which tells the caller it may read
            // Host and Port.
            this.DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            OkButton.Focus();
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
