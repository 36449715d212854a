/*
 * Repairs the recording in the folder named in the text box on a worker task and reports progress
 * in the window. Repair builds a repairer from the folder, subscribes to its step and problem
 * events, runs it off the UI thread and re-enables the button when it ends. Log and the progress
 * updates marshal back to the UI thread.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Interfaces;

namespace MovieMaker
{
    /// <summary>
    /// Tools → Repair streams: repairs every stream of a recording folder through the SDK's
    /// recording repairer, showing its steps and the defects it fixes.
    /// </summary>
    public class RepairStreamForm : Form
    {
        private readonly TextBox _folder = new TextBox();
        private readonly ProgressBar _progress = new ProgressBar();
        private readonly TextBox _log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly Button _repair = new Button { Text = "Repair" };
        /// <summary>
        /// Non-null only while a repair runs, so FormClosing can cancel it.
        /// </summary>
        private IRecordingRepairer _repairer;

        public RepairStreamForm(string path)
        {
            Text = "Repair streams";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 330);

            Controls.Add(new Label { Text = "Recording", Bounds = new Rectangle(10, 13, 70, 20) });
            _folder.SetBounds(85, 10, 345, 23);
            _folder.Text = path ?? string.Empty;
            var browse = new Button { Text = "...", Bounds = new Rectangle(435, 9, 30, 25) };
            browse.Click += (s, e) => Browse();
            _repair.SetBounds(470, 9, 45, 25);
            _repair.AutoSize = true;
            _repair.Click += (s, e) => Repair();
            _progress.SetBounds(10, 42, 500, 20);
            _log.SetBounds(10, 70, 500, 250);
            _log.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.AddRange(new Control[] { _folder, browse, _repair, _progress, _log });
            FormClosing += (s, e) => { if (_repairer != null) _repairer.Cancel(); };
        }

        private void Browse()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = _folder.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _folder.Text = dialog.SelectedPath;
                }
            }
        }

        private void Log(string line)
        {
            // Repair events can arrive on the worker thread, so the call is re-posted to the UI
            // thread, where the TextBox can be touched.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => Log(line)));
                return;
            }
            _log.AppendText(line + Environment.NewLine);
        }

        private void Repair()
        {
            string path = _folder.Text;
            try
            {
                // Any exception while reading the folder or creating the repairer is logged, and
                // the button stays enabled for another try.
                _repairer = RecordingRepairerFactory.GetRecordingRepairer(RecordingInfo.FromDirectory(path));
            }
            catch (Exception ex)
            {
                Log(ex.Message);
                return;
            }
            _repair.Enabled = false;
            // The last logged step description: each step is logged once, when it starts, however
            // many progress events it sends.
            string step = null;
            _repairer.StepProgress += (s, p) =>
            {
                if (p.Description != step)
                {
                    step = p.Description;
                    Log(step);
                }
                // Progress arrives as a fraction, e.g. 0.456 becomes 45 percent; the value is
                // clamped to 0..100 and set on the UI thread.
                BeginInvoke(new Action(() => _progress.Value = Math.Max(0, Math.Min(100, (int)(p.Progress * 100)))));
            };
            _repairer.FixingProblems += (s, a) =>
            {
                foreach (var problem in a.Problems)
                {
                    Log(problem.StreamName + ": " + problem.Description);
                }
            };
            // The task uses this local copy, because the continuation sets the field to null.
            var repairer = _repairer;
            // The continuation is scheduled on the context captured here on the UI thread, so it
            // can set the controls directly.
            Task.Run(() => repairer.Repair()).ContinueWith(t =>
            {
                // A fault surfaces as an AggregateException; the inner exception's message is the
                // one logged.
                Log(t.IsFaulted ? "Repair failed: " + t.Exception.InnerException.Message : "Repair done.");
                _progress.Value = 100;
                _repair.Enabled = true;
                _repairer = null;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
