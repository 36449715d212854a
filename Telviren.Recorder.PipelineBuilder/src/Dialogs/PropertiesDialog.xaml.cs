/*
 * Shows an IDynamicObject in a property grid that builds its rows automatically. Each button
 * closes the window with DialogResult true or false, so a caller using ShowDialog can tell which
 * one was pressed.
 */
using Telviren.Recorder.PipelineBuilder.Data;
using System.Windows;


namespace Telviren.Recorder.PipelineBuilder.Dialogs
{
    /// <summary>
    /// Interaction logic for PropertiesDialog.xaml
    /// </summary>
    public partial class PropertiesDialog : Window
    {
        private IDynamicObject _propertiesObject;
        /// <summary>
        /// The parameterless constructor is private, so callers must go through the overload that
        /// supplies the object to show.
        /// </summary>
        private PropertiesDialog()
        {
            InitializeComponent();
        }

        public PropertiesDialog(IDynamicObject propertiesObject)
            : this()
        {
            this.propertyGrid1.AutoGenerateProperties = true; 
            _propertiesObject = propertiesObject;
            this.propertyGrid1.SelectedObject = _propertiesObject;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }

}
