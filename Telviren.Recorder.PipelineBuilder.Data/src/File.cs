/*
 * Wraps a Blob as an editable file for a property grid. Choosing a Path reads the whole file into
 * Contents and takes its file name as Filename, while Size and the display text follow from
 * Contents. Each setter raises PropertyChanged, and the Contents setter also raises it for Size,
 * because Size has no setter of its own.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Telviren.Recorder.PipelineBuilder.PropertyGrid;
using Telviren.SDK.Recorder.Data;
using Path = System.IO.Path;
using File = System.IO.File;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    public class File : Blob, INotifyPropertyChanged
    {
        byte[] _contents = new byte[0];

        public event PropertyChangedEventHandler PropertyChanged;

        [ReadOnly(true)]
        public override byte[] Contents
        {
            get { return _contents; }
            set
            {
                _contents = value;
                NotifyPropertyChanged("Contents");
                NotifyPropertyChanged("Size");
            }
        }

        [ReadOnly(true)]
        public int Size
        {
            get
            {
                // A null Contents, which both the setter and the byte constructor allow, counts as
                // zero bytes.
                if (Contents == null)
                    return 0;
                return Contents.Length;
            }
        }

        [Browsable(true)]
        public string Filename
        {
            // Filename is a view over the Blob's Name, so the two always agree.
            get { return this.Name; }
            set { this.Name = value; NotifyPropertyChanged("Filename"); }
        }

        string _path;

        [Editor(typeof(TextWithBrowserEditor<LocalFileBrowser>), typeof(TextWithBrowserEditor<LocalFileBrowser>))]
        public string Path
        {
            get { return _path; }
            set
            {
                // The path is stored only after the bytes have loaded; if the read fails, the
                // old path, contents and filename stay and the user is shown the error.
                try
                {
                    Contents = System.IO.File.ReadAllBytes(value);
                    _path = value;
                    Filename = System.IO.Path.GetFileName(value);

                    NotifyPropertyChanged("Path");
                }
                catch (Exception e) { MessageBox.Show(e.Message); }
            }
        }

        public File() {}
        /// <summary>
        /// Sets the bytes and the name directly and leaves Path null, since nothing is read from
        /// disk.
        /// </summary>
        public File(byte[] bytes, string filename)
        {
            Contents = bytes;
            Filename = filename;
        }

        public override string ToString()
        {
            // 2048 bytes named a.bin give "a.bin (2.0KB)"; without a name "<...>" is shown, and
            // without contents only the name.
            string filename = !string.IsNullOrEmpty(this.Filename) ? this.Filename : "<...>";
            if (this.Contents != null)
                return string.Format("{0} ({1})", filename, FormatLength(this.Contents.Length));
            return filename;
        }

        private string FormatLength(int length)
        {
            // Divides by 1024.0 so the kilobytes keep one decimal, giving 1.5KB for 1536 bytes, in
            // the current culture's number format.
            return string.Format("{0:0.0}KB", length / 1024.0);
        }

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
