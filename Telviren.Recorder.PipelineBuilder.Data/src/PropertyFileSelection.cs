/*
 * Holds a file path for a property grid, optionally limited to one extension, and converts to and
 * from a single string. The File setter stores a value only if the file exists and, when Filter is
 * set, its extension matches ignoring case. Otherwise the old value stays and no event is raised.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Telviren.Recorder.PipelineBuilder.PropertyGrid;
using File = System.IO.File;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    [TypeConverter(typeof(PropertyFileSelectionTypeConverter))]
    public class PropertyFileSelection : INotifyPropertyChanged
    {
        string _file;
        public event PropertyChangedEventHandler PropertyChanged;

        [ReadOnly(true)]
        public string Filter { get; private set; }

        [Editor(typeof (TextWithBrowserEditor<LocalFileBrowser>), typeof (TextWithBrowserEditor<LocalFileBrowser>))]
        public string File
        {
            get
            {
                return _file;
            }
            set
            {
                try
                {
					var fi = new FileInfo(value);
                    // A null Filter accepts any existing file; with Filter ".txt", "a.TXT" passes
                    // and "a.csv" is rejected.
                    if (fi.Exists && (Filter != null ? fi.Extension.Equals(Filter, StringComparison.CurrentCultureIgnoreCase) : true))
                    {
                        _file = value;
                        NotifyPropertyChanged("File");
                    }
                }
                catch (Exception e) { }
            }
        }

        public PropertyFileSelection()
        {
            Filter = null;
        }
        public PropertyFileSelection(string filter)
        {
            Filter = filter;
        }

        public override string ToString()
        {
            return _file;
        }

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        public static PropertyFileSelection DeserializeFromString(string serialized)
        {
            var ret = new PropertyFileSelection();
            if (serialized.Contains("*"))
                ret.Filter = serialized.Replace("*", "");
            else if (new FileInfo(serialized).Exists)
                ret.File = serialized;

            return ret;
        }

        public static string SerializeToString(PropertyFileSelection fileSelection)
        {
            // Returns the path alone, which is null when no file has been chosen.
            return fileSelection.File;
        }
    }
}
