/*
 * Exports recorded frames and saves single-frame JPEG snapshots, each on its own BackgroundWorker.
 * For an export, a context is built from the ExportWindow settings or from a caller-supplied
 * context. It is then sent to the chosen export method as an equirectangular, HRS or ordinary
 * frame export. Progress raised by that context goes back through the export worker to the window
 * and to ExportProgress subscribers. Show must run before any export, even with show false,
 * because both DoWork overloads read _exportWindow. A snapshot asks for a folder and then walks
 * back from the requested global frame index until it has saved one image per stream.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Telviren.Interfaces;
using Telviren.MovieMaker.Core;
using Telviren.SDK;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Views.Window;
using Telviren.SDK.Window;

namespace MovieMaker
{
    internal class ExportWorker : IExportWorker
    {
        /// <summary>
        /// Raised when the export worker completes and also when the snapshot worker completes, so
        /// subscribers cannot tell the two apart by the event alone.
        /// </summary>
        public RunWorkerCompletedEventHandler ExportDone;
        public ProgressChangedEventHandler ExportProgress;
        private readonly CameraOffScreenWindow _parent;
        private ExportWindow _exportWindow;
        /// <summary>
        /// Fallback frame rate, used by the context-based export whenever the supplied context asks
        /// for 0 FPS.
        /// </summary>
        private int _fps;
        private List<IStreamInfo> _infos;
        private SettingsMemory _mem;
        private IExportMethod _method;
        private List<Recording> _recordings;
        /// <summary>
        /// Global frame index, counted across all recordings laid end to end; TakeSnapshot sets it
        /// before starting the snapshot worker.
        /// </summary>
        private int _snapshotIndex;

        private FrameContentsProvider _contentsProvider = new FrameContentsProvider();
        private BackgroundWorker _exportWorker = new BackgroundWorker();
        private string _snapshotLocation = "";
        /// <summary>
        /// When non-empty, replaces the generated snapshot file names with this prefix plus a
        /// running number.
        /// </summary>
        private string _snapshotName = "";
        private BackgroundWorker _snapshotWorker = new BackgroundWorker();

        public ExportWorker(List<Recording> records, List<IStreamInfo> infos, CameraOffScreenWindow parent, int fps,
            SettingsMemory mem)
        {
            _recordings = records;
            _infos = infos;
            _parent = parent;
            _fps = fps;
            _mem = mem;
            Init();
        }

        public void SetDecodingOptions(IDecodingOptions decodingOptions)
        {
            // These options are handed to the export method's InitializeContentsProvider when an
            // export starts.
            _contentsProvider.ImageOptions.Decoding = decodingOptions;
        }

        /// <summary>
        /// Position in _recordings of the recording that holds the frame most recently resolved by
        /// TakeSnapshot or takeSnapshot.
        /// </summary>
        public int RecordingIndex { get; set; }

        /// <summary>
        /// Flags the current export method to stop, then asks the worker to cancel if it is
        /// running. _method is assigned only by the DoWork overloads.
        /// </summary>
        public void CancelExport(object sender, EventArgs ea)
        {
            _method.Cancel = true;
            if (_exportWorker.IsBusy)
            {
                _exportWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Resolves the export method by case-insensitive name, with "default" meaning
        /// DefaultExportMethod. An unknown name returns without exporting and leaves cntxt
        /// unchanged. Otherwise cntxt is replaced by the context that was actually used.
        /// </summary>
        public void DoWork(ref IExportMethodContext cntxt)
        {
            string requestedMethod = cntxt.Method.Name.ToLower();
            if (requestedMethod != "default")
            {
                _method = _exportWindow.ExportMethods.FirstOrDefault(x => x.Name.ToLower() == requestedMethod);
                if (_method == null)
                {
                    return;
                }
            }
            else
            {
                _method = new DefaultExportMethod();
            }

            // NaN gamma or saturation keeps the current value. Sharpening, noise reduction and
            // false color removal are always copied. The method is initialized with decoding
            // options only in this branch.
            if (cntxt.LadybugDecodingOptions != null)
            {
                var ldo = _contentsProvider.ImageOptions.Decoding as ILadybugDecodingOptions;
                if (!float.IsNaN(cntxt.LadybugDecodingOptions.gamma))
                {
                    ldo.gamma = cntxt.LadybugDecodingOptions.gamma;
                }
                if (!float.IsNaN(cntxt.LadybugDecodingOptions.saturation))
                {
                    ldo.saturation = cntxt.LadybugDecodingOptions.saturation;
                }
                ldo.sharpening = cntxt.LadybugDecodingOptions.sharpening;
                ldo.noiseReduction = cntxt.LadybugDecodingOptions.noiseReduction;
                ldo.falseColorRemoval = cntxt.LadybugDecodingOptions.falseColorRemoval;
                _method.InitializeContentsProvider(_contentsProvider.ImageOptions.Decoding);
            }

            // An FPS of 0 falls back to the constructor's rate; for example, cntxt.FPS 0 with _fps
            // 25 exports at 25.
            IExportMethodContext con = new ExportMethodContext(_method, cntxt.ExportEquiRectangular, _parent, this, _infos,
                _recordings, cntxt.ConversionMethod, cntxt.ExportWithInterval, cntxt.Quality, cntxt.FileName,
                cntxt.WriteMetadata, cntxt.Interval, _parent.CameraServerConfiguration, cntxt.ImageSize,
                cntxt.FPS == 0 ? _fps : cntxt.FPS, cntxt.Multiblend, cntxt.Parameters, _exportWorker, cntxt.BrightenValue,
                cntxt.BuildFolderStructure, _exportWindow.MotionCompensatedOutput, cntxt.FromCommandLine) {ExportUtm = cntxt.ExportUtm};
            cntxt = con;

            // Relays progress from the method into the export worker; see OnProgressChanged.
            con.ProgressChanged += OnProgressChanged;

            // The equirectangular export takes precedence over the conversion method, so HRS is
            // never reached when it is set.
            if (con.ExportEquiRectangular)
            {
                _method.ExportFramesAsEquiRectangular(con);
                return;
            }

            if (con.ConversionMethod == "HRS")
            {
                _method.ExportAsHRS(con);
            }
            else
            {
                _method.ExportFrames(con);
            }
        }

        /// <summary>
        /// Creates a fresh window on every call and wires its start and cancel events. With show
        /// false the window exists only so an export can read its settings.
        /// </summary>
        public void Show(bool show = true)
        {
            _exportWindow = new ExportWindow(_infos, _mem.get("lastExportLocation"));
            _exportWindow.StartExport += StartExport;
            _exportWindow.CancelExport += CancelExport;
            _exportWindow.FPS = _fps;
            if (show)
            {
                _exportWindow.ShowDialog();
            }
        }

        public void TakeSnapshot(int index)
        {
            // A second request while a snapshot is still being written is ignored.
            if (_snapshotWorker.IsBusy)
            {
                return;
            }
            _snapshotIndex = index;

            string loc = _mem.get("lastSnapshotLocation");
            var frm = new FolderBrowserDialog();
            frm.SelectedPath = loc;
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // An index past the last frame gives -1 here, and indexing _recordings with -1
                // throws.
                RecordingIndex = getRecordingIndex(index, _recordings);
                // Snapshots go into a subfolder named after the recording path's last segment;
                // choosing C:\snaps for a recording at D:\data\run01 gives C:\snaps\run01.
                _snapshotLocation = Path.Combine(frm.SelectedPath, Path.GetFileName(_recordings[RecordingIndex].RecordingInfo.Path));
                if (!Directory.Exists(_snapshotLocation))
                {
                    Directory.CreateDirectory(_snapshotLocation);
                }
                // Stores the subfolder itself, so the next folder dialog opens inside it.
                _mem.add("lastSnapshotLocation", _snapshotLocation);
                _snapshotWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Linear search of the installed GDI+ encoders by exact MIME type; returns null when none
        /// matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; j++)
            {
                if (encoders[j].MimeType == mimeType)
                {
                    return encoders[j];
                }
            }
            return null;
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, so the window's progress can
        /// be set directly here.
        /// </summary>
        private void _exportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ExportProgress != null)
            {
                ExportProgress(sender, e);
            }
            _exportWindow.Progress = e.ProgressPercentage;
        }

        /// <summary>
        /// Closes the export window once the worker is idle, then notifies subscribers with the
        /// worker's result.
        /// </summary>
        private void _exportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_exportWorker.IsBusy)
            {
                _exportWorker.CancelAsync();
            }
            else
            {
                _exportWindow.Close();
            }

            if (ExportDone != null)
            {
                ExportDone(sender, e);
            }
        }

        private void _snapshotWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            takeSnapshot(_snapshotIndex, _snapshotLocation);
        }


        private void _snapshotWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (ExportDone != null)
            {
                ExportDone(sender, e);
            }
        }

        /// <summary>
        /// Runs on the worker thread and reads every setting from the window. With no selected
        /// streams or no method it returns early, and the completion handler still closes the
        /// window.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            List<IStreamInfo> sel = _exportWindow.SelectedStreams;
            if (sel.Count <= 0)
            {
                return;
            }
            _method = _exportWindow.SelectedExportMethod;
            if (_method == null)
            {
                return;
            }

            // Unlike the context-based overload, this always initializes the method with the
            // current decoding options.
            _method.InitializeContentsProvider(_contentsProvider.ImageOptions.Decoding);
            string conMethod = _exportWindow.ConversionMethod;
            bool withInterval = _exportWindow.ExportWithInterval;
            bool erp = _exportWindow.ExportEquiRectangular;
            bool hrs = conMethod == "HRS";
            bool multiblend = _exportWindow.exportMultiBlend();
            // Only the selected streams are exported here, not every stream passed to the
            // constructor.
            IExportMethodContext con = new ExportMethodContext(_method, erp, _parent, this, sel, _recordings, conMethod,
                withInterval, _exportWindow.Quality, _exportWindow.FileName, _exportWindow.WriteMetaData,
                _exportWindow.getInterval(), _parent.CameraServerConfiguration, _exportWindow.getImageSize(),
                _exportWindow.FPS, multiblend, _exportWindow.ExportMethodParameters, _exportWorker, _exportWindow.BrightenValue,
                _exportWindow.CreateFolderStructure, _exportWindow.MotionCompensatedOutput) { ExportUtm = _exportWindow.ExportUtm };
            con.ProgressChanged += OnProgressChanged;

            // Lets a cancel pressed before dispatch stop the export without calling the method.
            if (con.CancellationPending)
            {
                return;
            }

            if (erp)
            {
                _method.ExportFramesAsEquiRectangular(con);
                return;
            }

            if (hrs)
            {
                _method.ExportAsHRS(con);
            }
            else
            {
                _method.ExportFrames(con);
            }
        }

        /// <summary>
        /// Treats the recordings as one concatenated frame list and returns the first recording
        /// whose running total exceeds the index. With frame counts 10 and 5, index 9 gives 0,
        /// index 10 gives 1 and index 15 gives -1.
        /// </summary>
        private int getRecordingIndex(int frameIndex, List<Recording> recordings)
        {
            int sum = 0;
            for (int i = 0; i < recordings.Count; i++)
            {
                sum += recordings[i].Frames.Count;
                if (sum > frameIndex)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Only the export worker reports progress and supports cancellation; the snapshot worker
        /// does neither.
        /// </summary>
        private void Init()
        {
            _exportWorker.DoWork += DoWork;
            _exportWorker.ProgressChanged += _exportWorker_ProgressChanged;
            _exportWorker.RunWorkerCompleted += _exportWorker_RunWorkerCompleted;
            _exportWorker.WorkerReportsProgress = true;
            _exportWorker.WorkerSupportsCancellation = true;

            _snapshotWorker.DoWork += _snapshotWorker_DoWork;
            _snapshotWorker.RunWorkerCompleted += _snapshotWorker_RunWorkerCompleted;
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reporting through the worker moves the progress to the thread that started it, where
            // _exportWorker_ProgressChanged handles it.
            _exportWorker.ReportProgress(e.ProgressPercentage);
        }


        /// <summary>
        /// Saves every image in the sequence as a quality-100 JPEG, numbered from 1, and disposes
        /// each bitmap and image after writing.
        /// </summary>
        private void saveLadybugFrames(IEnumerable<IFrameImage> images, int frameNr, string dirName)
        {
            //create an encoderparameters and set it's quality
            ImageCodecInfo jgpEncoder = GetEncoderInfo("image/jpeg");
            System.Drawing.Imaging.Encoder qualityEncoder = System.Drawing.Imaging.Encoder.Quality;
            var lqualityParam = new EncoderParameter(qualityEncoder, 100L);
            var lencoderParams = new EncoderParameters(1);
            lencoderParams.Param[0] = lqualityParam;

            int i = 1;
            
            foreach (IFrameImage image in images)
            {
                Bitmap bitmap = image.Bitmap;
                // For example, frame 12, third image, gives frame_12_3_ followed by the device
                // name and .jpg.
                string name = "frame_" + frameNr + "_" + i + "_" + image.Device + ".jpg";
                if (_snapshotName != "")
                {
                    name = _snapshotName + i + ".jpg";
                }
                bitmap.Save(Path.Combine(dirName, name), jgpEncoder, lencoderParams);
                i++;
                bitmap.Dispose();
                image.Dispose();
            }
        }

        /// <summary>
        /// Remembers the export location before starting; RunWorkerAsync throws if an export is
        /// already running.
        /// </summary>
        private void StartExport(object sender, EventArgs ea)
        {
            _mem.add("lastExportLocation", _exportWindow.LastLocation);
            _exportWorker.RunWorkerAsync();
        }

        /// <summary>
        ///     This methods takes a snapshot of the images at the given frame index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dirname"></param>
        private void takeSnapshot(int index, string dirname)
        {
            // Device names already saved, each followed by a semicolon, so repeated devices from
            // earlier frames are skipped.
            string devices = "";
            int copied = 0;
            int totalSkipped = 0;
            //create an encoderparameters and set it's quality
            ImageCodecInfo jgpEncoder = GetEncoderInfo("image/jpeg");
            System.Drawing.Imaging.Encoder qualityEncoder = System.Drawing.Imaging.Encoder.Quality;
            var lqualityParam = new EncoderParameter(qualityEncoder, 100L);
            var lencoderParams = new EncoderParameters(1);
            lencoderParams.Param[0] = lqualityParam;

            //in some cases can happen that the one of the cameras doesn't have a valid frame on this index
            //if there is no valid image, earlier frames are tried, to capture all the images.
            bool end = false;
            // Starts one above the index because the loop decrements first, so the requested frame
            // itself is examined first.
            int curr = index + 1;
            while (!end)
            {
                curr--;
                if (curr >= 0)
                {
                    RecordingIndex = getRecordingIndex(curr, _recordings);
                    int rindex = curr;
                    // Converts the global index to a local one by subtracting earlier recordings'
                    // frame counts; with counts 10 and 5, curr 12 gives recording 1, local frame
                    // 2.
                    for (int i = 0; i < RecordingIndex; i++)
                    {
                        rindex -= _recordings[i].Frames.Count;
                    }
                    // Frames without any image indices are passed over, and the loop moves to the
                    // previous frame.
                    if (_recordings[RecordingIndex].Frames[rindex].ImageIndex.Count() > 0)
                    {
                        IEnumerable<IFrameImage> images = _contentsProvider.GetFrameContents(_recordings[RecordingIndex].Frames[rindex]).Images;
                        int i = 0;
                        foreach (IFrameImage image in images)
                        {
                            // This is a substring test, so a device whose name occurs inside an
                            // already saved entry is also skipped.
                            if (devices.Contains(image.Device))
                            {
                                // Don't save the frame of an already existing device
                            }
                            else
                            {
                                if (image.Device.ToLower().Contains("ladybug"))
                                {
                                    // One Ladybug image saves the whole image sequence of this
                                    // frame, named with the frame actually used rather than the
                                    // requested index.
                                    saveLadybugFrames(images, curr, dirname);
                                }
                                else
                                {
                                    Bitmap bitmap = image.Bitmap;
                                    // Other devices are named with the requested index even when
                                    // the image comes from an earlier frame.
                                    string name = "frame_" + index + "_" + image.Device + ".jpg";
                                    if (_snapshotName != "")
                                    {
                                        name = _snapshotName + i + ".jpg";
                                    }
                                    bitmap.Save(Path.Combine(dirname, name), jgpEncoder, lencoderParams);
                                    bitmap.Dispose();
                                    i++;
                                }
                                // After a Ladybug save only the current device is recorded and the
                                // count rises by one.
                                devices += image.Device + ";";
                                copied++;
                                // Stops once as many devices are saved as there are stream infos.
                                if (copied >= _infos.Count)
                                {
                                    end = true;
                                }
                            }
                            image.Dispose();
                        }
                    }
                    // Counts every frame examined, not only failures, so the search ends after at
                    // most 102 frames.
                    if (totalSkipped++ > 100)
                    {
                        end = true;
                    }
                }
                else
                {
                    end = true;
                }
            }
            // Shown from the snapshot worker thread, and only when at least one image was written.
            if (copied > 0)
            {
                MessageBox.Show("Image(s) saved at: " + dirname, "Image(s) saved", MessageBoxButtons.OK);
            }
        }
    }
}
