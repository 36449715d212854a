/*
 * Shows grabber designer items as a checkable list, each with stream indices taken either from its
 * stream-index properties or from the first run of digits in its Name. On Generate, the checked
 * entries are tested for duplicate indices across all of them. If none clash, an index-to-name
 * dictionary is built, turned into a camera server configuration and saved to an .hsf file the
 * user picks, and the dialog closes with DialogResult true. A clash shows a message and leaves the
 * dialog open; Cancel closes it with false.
 */
namespace Telviren.Recorder.PipelineBuilder
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using Telviren.Recorder.PipelineBuilder.Utility;
    using Telviren.SDK.Math.Camera;
    using Telviren.SDK.Recorder;
    using Microsoft.Win32;

    /// <summary>
    /// The custom windows dialog.
    /// </summary>
    public partial class HsfGeneratorDialog
    {
        /// <summary>
        /// The GrabberListItems property source.
        /// </summary>
        public static readonly DependencyProperty GrabberListItemsProperty = DependencyProperty.Register("GrabberListItems", typeof(System.Collections.ObjectModel.ObservableCollection<CheckedListItem>), typeof(HsfGeneratorDialog));

        public System.Collections.ObjectModel.ObservableCollection<CheckedListItem> GrabberListItems { get => (System.Collections.ObjectModel.ObservableCollection<CheckedListItem>)GetValue(GrabberListItemsProperty); set => SetValue(GrabberListItemsProperty, value); }

        /// <summary>
        /// Initializes a new instance of the <see cref="HsfGeneratorDialog"/> class.
        /// </summary>
        public HsfGeneratorDialog(List<GrabberDesignerItem> grabberItems)
        {
            // The items are built and DataContext is set to the dialog itself before
            // InitializeComponent, so XAML bindings resolve against this instance's properties
            // such as GrabberListItems.
            this.GrabberListItems = new System.Collections.ObjectModel.ObservableCollection<CheckedListItem>(this.MakeGrabberItems(grabberItems));
            this.DataContext = this;
            this.InitializeComponent();
        }

        /// Make sure a generated hsf is valid
        private bool ValidateStreamIndices(out string err)
        {
            err = "";
            // One set is shared by all checked items, so a repeat within one item or across two
            // items both count as conflicts.
            var streamIndices = new System.Collections.Generic.HashSet<int>();
            foreach (var listItem in this.GrabberListItems.Where(x => x.IsChecked))
            {
                try
                {
                    foreach (var index in listItem.StreamIndices)
                    {
                        // HashSet.Add returns false for a value already present. Example: checked
                        // items holding [1,2,3,4,5,6] and [3] fail on 3 with err "The id 3 is in
                        // conflict".
                        if (!streamIndices.Add(index))
                        {
                            err = $"The id {index} is in conflict";
                            return false;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception while reading indices also means invalid, but err stays empty,
                    // so the message box gets no detail line.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The generate button click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The events args.
        /// </param>
        private void generateButton_Click(object sender, RoutedEventArgs e)
        {

            var checkedItems = GrabberListItems.Where(x => x.IsChecked).ToList();

            string err;

            if (this.ValidateStreamIndices(out err))
            {
                // With nothing checked, no file is written, yet the dialog still closes with
                // DialogResult true.
                if(checkedItems.Any())
                {
                    var indiceDictionary = new Dictionary<int, string>();
                    foreach (CheckedListItem item in checkedItems)
                    {
                        foreach (var index in item.StreamIndices)
                        {
                            // Dictionary.Add throws on a repeated key; the validation above has
                            // already rejected any repeated index among checked items.
                            indiceDictionary.Add(index, item.Name);
                        }
                    }

                    // True only when every checked item has at most one index; a single item with
                    // two or more indices makes it false.
                    var hasNoNestedCameraSection = !checkedItems.Any(x => x.StreamIndices.Count > 1);

                    var cameraConfig = CameraServerConfigurationFactory.CreateCameraServerConfiguration("CameraConfig", indiceDictionary, hasNoNestedCameraSection);

                    var sfd = new SaveFileDialog { Filter = "Telviren Setup File|*.hsf" };
                    bool? result = sfd.ShowDialog();
                    // ShowDialog returns a nullable bool, and only an explicit true writes the
                    // file. Cancelling the save dialog still closes this dialog with true.
                    if (result.HasValue && result.Value)
                    {
                        // FileMode.Create replaces any existing file at the chosen path.
                        using (var output = System.IO.File.Open(sfd.FileName, System.IO.FileMode.Create))
                        {
                            Telviren.SDK.Data.Types.CameraServerConfiguration.Save(cameraConfig, output);
                        }
                    }
                }

                this.DialogResult = true;
                this.Close();
            }
            else
            {
                // err is appended last and is empty when validation failed through an exception.
                MessageBox.Show("An invalid hsf is to be generated. \r\n" +
                    "                    Make sure that the Camera's have no overlapping ids.\r\n" +
                    "                    \r\n" +
                    "                    Example:\r\n" +
                    "                    ladybug1, sony2, sony3\r\n" +
                    "                    \r\n" +
                    "                    A ladybug1 will take up id's 1 through 6. \r\n" +
                    "                    Therfore a valid configuration would be:\r\n" +
                    "                    \r\n" +
                    "                    ladybug1, sony7, sony8\r\n" +
                    "                    " + err, "Error");
            }



        }

        /// <summary>
        /// The cancel button click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The events args.
        /// </param>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private IEnumerable<CheckedListItem> MakeGrabberItems(List<GrabberDesignerItem> grabberItems)
        {
            var list = new List<CheckedListItem>();

            foreach (var grabberDesignerItem in grabberItems)
            {
                // The name is read through the properties object's dictionary view and becomes
                // both the list label and the dictionary value for each of the item's indices.
                string name = (string)((IDictionary<string, object>)grabberDesignerItem.PropertiesObject)["Name"];
                var streamIndices = new List<int>();

                // Plugins with a stream index configuration take their indices from their
                // stream-index properties. Other plugins fall back to parsing the name, and only
                // when a Name property descriptor exists.
                if (grabberDesignerItem.GrabberPlugin.GrabberStreamIndexConfiguration != null)
                {
                    // Handle grabbers that have streamIndices
                    var streamIndexProps = PropertyUtilities.GetStreamIndexProperties(grabberDesignerItem.PropertiesObject);
                    streamIndices = PropertyUtilities.GetPropertyValues<int>(grabberDesignerItem.PropertiesObject, streamIndexProps);
                }
                else if (grabberDesignerItem.PropertiesObject.PropertyDescriptors.Any(x => x.Name == "Name"))
                {
                    var streamIndex = GetStreamIndexFromGrabberName(name);
                    // A name with no digits gives no index, so the item carries an empty list and
                    // can never conflict.
                    if (streamIndex != null)
                    {
                        streamIndices.Add(streamIndex.Value);
                    }
                }

                list.Add(new CheckedListItem(name, streamIndices));
            }

            return list;
        }

        private static int? GetStreamIndexFromGrabberName(string name)
        {
            // Match returns the leftmost run of digits. Example: "sony12cam3" yields 12. A run too
            // long for int fails TryParse and gives null.
            var r = new Regex(@"(\d+)");
            var match = r.Match(name);
            int outInt;
            if (match.Success && int.TryParse(match.Groups[1].Value, out outInt))
            {
                return outInt;
            }

            return null;
        }

        /// <summary>
        /// Bindable row for the list. IsChecked defaults to true through its metadata, so every
        /// grabber is included until the user unchecks it.
        /// </summary>
        public class CheckedListItem : DependencyObject
        {
            public CheckedListItem(string name, List<int> streamIndices)
            {
                this.Name = name;
                this.StreamIndices = streamIndices;
            }

            public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(CheckedListItem), new PropertyMetadata(true));
            public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(CheckedListItem));
            public static readonly DependencyProperty StreamIndicesProperty = DependencyProperty.Register("StreamIndices", typeof(List<int>), typeof(CheckedListItem));

            public List<int> StreamIndices { get => (List<int>)this.GetValue(StreamIndicesProperty); set => this.SetValue(StreamIndicesProperty, value); }

            public string Name { get => (string)this.GetValue(NameProperty); set => this.SetValue(NameProperty, value); }

            public bool IsChecked { get => (bool)this.GetValue(IsCheckedProperty); set => this.SetValue(IsCheckedProperty, value); }
        }
    }
}
