/*
 * Lists a script manager's scripts and runs one at a time on the Application set by the caller.
 * Start hooks the form's progress and completion callbacks onto the chosen script and starts it;
 * completion clears _running and swaps the buttons back. The callbacks may come from any thread,
 * so Ui marshals them onto the form's thread and drops them once the form is disposed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telviren.Interfaces;
using Telviren.Interfaces.Scripts;

namespace Telviren.MovieMaker.Scripts
{
    /// <summary>
    /// Tools → Scripts…: lists the script manager's scripts; Start runs the chosen one on
    /// Application, Stop stops it, and its progress and completion show in the window.
    /// </summary>
    public class TelvirenScriptForm : Form
    {
        private readonly IScriptManager _manager;
        private readonly ListBox _scripts = new ListBox { DisplayMember = "Name" };
        private readonly Label _description = new Label();
        private readonly ProgressBar _progress = new ProgressBar();
        private readonly Button _start = new Button { Text = "Start" };
        private readonly Button _stop = new Button { Text = "Stop", Enabled = false };
        private IScript _running;

        /// <summary>
        /// Without a manager, a new ScriptManager is built, which composes its scripts on
        /// construction.
        /// </summary>
        public TelvirenScriptForm() : this(new ScriptManager())
        {
        }

        public TelvirenScriptForm(IScriptManager manager)
        {
            _manager = manager;
            Text = "Scripts";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(440, 300);
            _scripts.SetBounds(10, 10, 200, 250);
            _description.SetBounds(220, 10, 210, 180);
            _progress.SetBounds(220, 200, 210, 22);
            _start.SetBounds(220, 232, 100, 28);
            _stop.SetBounds(330, 232, 100, 28);
            Controls.AddRange(new Control[] { _scripts, _description, _progress, _start, _stop });
            // The hint shows only when the manager has no scripts; otherwise the label is empty.
            Controls.Add(new Label { Text = _manager.Scripts.Any() ? "" : "No scripts installed.", Bounds = new Rectangle(10, 270, 420, 20) });

            foreach (var script in _manager.Scripts)
            {
                _scripts.Items.Add(script);
            }
            _scripts.SelectedIndexChanged += (s, e) =>
            {
                var script = _scripts.SelectedItem as IScript;
                _description.Text = script == null ? "" : script.Description;
            };
            _start.Click += (s, e) => StartScript();
            _stop.Click += (s, e) => { if (_running != null) _running.Stop(); };
            FormClosing += (s, e) => { if (_running != null) _running.Stop(); };
        }

        public IApplication Application { get; set; }

        private void StartScript()
        {
            var script = _scripts.SelectedItem as IScript;
            // Only one script runs at a time: Start is ignored while one is running or when
            // nothing is selected.
            if (script == null || _running != null)
            {
                return;
            }
            _running = script;
            _start.Enabled = false;
            _stop.Enabled = true;
            _progress.Value = 0;
            // Assigned, not added, so each start replaces the callbacks a previous run left on the
            // same script; progress is clamped to 0..100.
            script.ProgressChanged = (s, e) => Ui(() => _progress.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage)));
            script.ScriptCompleted = (s, e) => Ui(() =>
            {
                _running = null;
                _start.Enabled = true;
                _stop.Enabled = false;
            });
            // Application is passed on as the caller has set it at this moment.
            script.Start(Application);
        }

        private void Ui(Action action)
        {
            // Callbacks that arrive after the window has closed are dropped, since a disposed form
            // cannot invoke.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
