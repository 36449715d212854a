using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Telviren.Interfaces;
using Telviren.SDK.Data.FileFormat;

namespace MovieMaker
{
    /// <summary>
    /// File → Import Data… entry for one of MovieMaker's own converters (Ladybug PGR streams,
    /// Cyclomedia deliveries): asks for the input files, converts them into a new recording beside
    /// the first one, and has MovieMaker open it.
    /// </summary>
    public class ConverterImportMethod : IImportMethod, ILoadRecordingsAfterImport
    {
        private readonly string _filter;
        private readonly Action<string[], RecordingWriter> _convert;
        private string[] _files;

        public ConverterImportMethod(string name, string filter, Action<string[], RecordingWriter> convert)
        {
            Name = name;
            _filter = filter;
            _convert = convert;
        }

        public string Name { get; private set; }

        public event EventHandler<ImportCompletedEventArgs> ImportCompleted;

        public bool ShowInitialGUI()
        {
            using (var dialog = new OpenFileDialog { Filter = _filter, Multiselect = true })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                _files = dialog.FileNames;
                return true;
            }
        }

        public void Run(IImportMethodContext context)
        {
            string recording;
            using (var writer = new RecordingWriter(Path.GetDirectoryName(Path.GetFullPath(_files[0]))))
            {
                recording = Path.Combine(writer.ParentDirectory, writer.RecordingName);
                _convert(_files, writer);
            }
            ImportCompleted?.Invoke(this, new ImportCompletedEventArgs(new List<DirectoryInfo> { new DirectoryInfo(recording) }));
        }
    }
}
