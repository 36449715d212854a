/*
 * Holds a directory path for a property grid, edited through a text box with a directory browser.
 * It accepts a new value only when that value names an existing directory, and raises
 * PropertyChanged for Path when it does.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Telviren.Recorder.PipelineBuilder.PropertyGrid;
using Path = System.IO.Path;
using File = System.IO.File;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    public class Directory : INotifyPropertyChanged
    {
        string _path;
        public event PropertyChangedEventHandler PropertyChanged;

        [Category("Directory")]
        [Editor(typeof(TextWithBrowserEditor<LocalDirectoryBrowser>), typeof(TextWithBrowserEditor<LocalDirectoryBrowser>))]
        [Browsable(true)]
        public string Path
        {
            get { return _path; }
            // An invalid, null or missing path leaves the old value in place without notice,
            // because exceptions from the DirectoryInfo constructor are caught.
            set
            {
                try
                {
                    if (new System.IO.DirectoryInfo(value).Exists)
                    {
                        _path = value;
                        NotifyPropertyChanged("Path");
                    }
                }
                catch (Exception e) {}
            }
        }

        public Directory(){}
        /// <summary>
        /// Goes through the setter, so a path that is not an existing directory leaves Path null.
        /// </summary>
        public Directory(string path)
        {
            Path = path;
        }

        public override string ToString()
        {
            return _path;
        }

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
