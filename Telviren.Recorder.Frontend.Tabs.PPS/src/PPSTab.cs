/*
 * Shows per-source packet rates as a column of usage bars, holding the rates in a sorted
 * name-to-rate map that is also exposed as a thread-safe collection. Rates are set through the
 * indexer from any thread, while a timer redraws every five seconds on the UI thread. Each redraw
 * builds one bar per entry in key order and then zeroes every rate, so a bar shows only what was
 * written since the previous redraw. All access to the map goes through one reader-writer lock,
 * including enumeration, which holds the read lock until the enumerator is disposed.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Controls;
using Telviren.Recorder.Frontend.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Tabs.PPS
{
    public class PPSTab : UserControlView, IView, IDisposable, ICollection<KeyValuePair<string, double>>
    {
        /// <summary>
        /// Holds the read lock from construction until Dispose, so writers block while it is in
        /// use; a caller must dispose it, as foreach does, or the lock is never released.
        /// </summary>
        private class SafeEnumerator : IEnumerator<KeyValuePair<string, double>>
        {
            private readonly IEnumerator<KeyValuePair<string, double>> _inner;
            private readonly System.Threading.ReaderWriterLockSlim _rwLock;

            public SafeEnumerator(IDictionary<string, double> inner, System.Threading.ReaderWriterLockSlim rwlock)
            {
                _rwLock = rwlock;
                _rwLock.EnterReadLock();
                _inner = inner.GetEnumerator();
            }

            #region IEnumerator<KeyValuePair<string,double>> Members

            public KeyValuePair<string, double> Current => _inner.Current;

            #endregion IEnumerator<KeyValuePair<string,double>> Members

            #region IDisposable Members

            public void Dispose()
            {
                _rwLock.ExitReadLock();
            }

            #endregion IDisposable Members

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current => Current;

            public bool MoveNext()
            {
                return _inner.MoveNext();
            }

            public void Reset()
            {
                _inner.Reset();
            }

            #endregion IEnumerator Members
        }
        /// <summary>
        /// Redraw period in milliseconds.
        /// </summary>
        private const double INTERVAL = 5000;
        /// <summary>
        /// Rate that fills a bar completely; each value is divided by it.
        /// </summary>
        private const double MAX_PPS = 200;
        private readonly PPSTabPresenter _presenter;
        private readonly IDictionary<string, double> _streamDataPPS;
        private readonly System.Threading.ReaderWriterLockSlim _rwLock;
        private readonly System.Timers.Timer _timer;
        private IContainer components;
        private TableLayoutPanel TableLayoutPanel;

        /// <summary>
        /// Chains to the parameterless constructor first so the map, lock and panel exist before
        /// the presenter is built, since its constructor already writes rates through the indexer.
        /// </summary>
        public PPSTab(IApplication application, ITabPresenter dockedPresenter) : this()
        {
            TabPresenter = dockedPresenter;          
            Application = application;
            Presenter = _presenter = new PPSTabPresenter(this, application, TabPresenter);

        }

        /// <summary>
        /// Passes no docked presenter.
        /// </summary>
        public PPSTab(IApplication application) : this(application, null)
        {
        }

        public PPSTab()
        {

            SetStyle(ControlStyles.OptimizedDoubleBuffer, true); // allow the control itself to do double-buffering

            _streamDataPPS = new SortedDictionary<string, double>();

            // Recursion support lets a thread that already holds the lock enter it again, for
            // example reading the indexer while enumerating.
            _rwLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

            _timer = new System.Timers.Timer(INTERVAL);
            _timer.Elapsed += Elapsed;
            InitializeComponent();

            // Started only after InitializeComponent, so a tick cannot reach Refresh before
            // TableLayoutPanel exists.
            _timer.Enabled = true;

        }

        /// <summary>
        /// System.Timers.Timer raises this on a thread-pool thread, hence the marshalling in
        /// Refresh.
        /// </summary>
        private void Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Refresh();
        }

        public override void Refresh()
        {
            // Re-enters itself on the UI thread through the blocking Invoke and returns, so the
            // control work below runs only on that thread.
            if (InvokeRequired)
            {
                Invoke(new Action(Refresh));
                return;
            }

            // With zero entries no rows are added, so the 100f / count below never runs.
            int count = Count;
            TableLayoutPanel.SuspendLayout();
            // All bars are rebuilt on every refresh; the old ones are removed from the panel and
            // disposed.
            var oldBars = TableLayoutPanel.Controls.Cast<Control>().ToList();
            TableLayoutPanel.Controls.Clear();
            foreach (var oldBar in oldBars)
                oldBar.Dispose();

            TableLayoutPanel.RowCount = count;

            int i = 0;
            // Enumerating holds the read lock for the whole loop; writers wait until it ends.
            foreach (var item in this)
            {
                var usage = new UsageControl();
                usage.ValueText = item.Key + " " + item.Value;
                // No clamping here: with MAX_PPS 200, a rate of 50 gives 0.25 and 300 gives 1.5.
                // Each row then gets an equal share of the height, e.g. four entries get 25
                // percent each.
                usage.Value = item.Value / MAX_PPS;
                usage.Dock = DockStyle.Fill;
                TableLayoutPanel.Controls.Add(usage, 0, i++);
                TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / count));
            }
            TableLayoutPanel.ResumeLayout();
            base.Refresh();
            // Zeroing after drawing means a source that stops sending shows 0 on the next redraw
            // instead of its last rate; its key stays, so its bar remains.
            Reset();
        }

        #region IView Members

        public IApplication Application { get; private set; }
        public ITabPresenter TabPresenter { get; private set; }

        #endregion IView Members

        #region Indexer

        /// <summary>
        /// Reading a missing name returns 0 rather than throwing; setting adds the name or
        /// overwrites its rate.
        /// </summary>
        public double this[string item]
        {
            get
            {
                double result = default(double);

                _rwLock.EnterReadLock();
                if (_streamDataPPS.ContainsKey(item))
                    result = _streamDataPPS[item];
                _rwLock.ExitReadLock();

                return result;
            }
            set
            {
                _rwLock.EnterWriteLock();
                if (!_streamDataPPS.ContainsKey(item))
                    _streamDataPPS.Add(item, value);
                else
                    _streamDataPPS[item] = value;

                _rwLock.ExitWriteLock();
            }
        }

        #endregion Indexer

        #region ICollection<KeyValuePair<string,double>> Members

        public int Count
        {
            get
            {
                int result = default(int);

                _rwLock.EnterReadLock();
                result = _streamDataPPS.Count;
                _rwLock.ExitReadLock();

                return result;
            }
        }

        /// <summary>
        /// Unlike the indexer setter, adding a name that is already present throws, as dictionary
        /// Add does; the finally still releases the write lock.
        /// </summary>
        public void Add(KeyValuePair<string, double> item)
        {
            _rwLock.EnterWriteLock();
            try
            {
                _streamDataPPS.Add(item);
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }

        }

        public void Clear()
        {
            _rwLock.EnterWriteLock();
            _streamDataPPS.Clear();
            _rwLock.ExitWriteLock();
        }

        /// <summary>
        /// Keeps every name but sets its rate to 0. Keys are copied first because assigning through
        /// the indexer while iterating the live key collection would invalidate that iteration.
        /// </summary>
        public void Reset()
        {
            _rwLock.EnterWriteLock();
            var keys = _streamDataPPS.Keys.ToList();
            foreach (var key in keys)
            {
                _streamDataPPS[key] = 0;
            }
            _rwLock.ExitWriteLock();

        }

        /// <summary>
        /// Matches only when both the name and the rate are equal.
        /// </summary>
        public bool Contains(KeyValuePair<string, double> item)
        {
            bool result = default(bool);

            _rwLock.EnterReadLock();
            result = _streamDataPPS.Contains(item);
            _rwLock.ExitReadLock();

            return result;
        }

        public void CopyTo(KeyValuePair<string, double>[] array, int arrayIndex)
        {
            _rwLock.EnterReadLock();
            _streamDataPPS.CopyTo(array, arrayIndex);
            _rwLock.ExitReadLock();
        }

        public bool IsReadOnly
        {
            get
            {
                bool result = default(bool);

                _rwLock.EnterReadLock();
                result = _streamDataPPS.IsReadOnly;
                _rwLock.ExitReadLock();

                return result;
            }
        }

        /// <summary>
        /// Removes only when the stored rate also equals the given one.
        /// </summary>
        public bool Remove(KeyValuePair<string, double> item)
        {
            bool result = default(bool);

            _rwLock.EnterWriteLock();
            result = _streamDataPPS.Remove(item);
            _rwLock.ExitWriteLock();

            return result;
        }

        #endregion ICollection<KeyValuePair<string,double>> Members

        #region IEnumerable<KeyValuePair<string,double>> Members

        public IEnumerator<KeyValuePair<string, double>> GetEnumerator()
        {
            return new SafeEnumerator(_streamDataPPS, _rwLock);
        }

        #endregion IEnumerable<KeyValuePair<string,double>> Members

        #region IDisposable Members

        /// <summary>
        /// The timer is disposed on both paths, so it stops raising ticks once the control is torn
        /// down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _timer.Dispose();
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion IDisposable Members

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion IEnumerable Members

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            TableLayoutPanel = new TableLayoutPanel();
            TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // TableLayoutPanel
            // 
            TableLayoutPanel.ColumnCount = 1;
            TableLayoutPanel.Dock = DockStyle.Fill;
            TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            TableLayoutPanel.Name = "TableLayoutPanel";
            TableLayoutPanel.RowCount = 1;
            TableLayoutPanel.Size = new System.Drawing.Size(197, 179);
            TableLayoutPanel.TabIndex = 0;
            // 
            // PPSTab
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(TableLayoutPanel);
            Name = "PPSTab";
            Size = new System.Drawing.Size(197, 179);
            TableLayoutPanel.ResumeLayout(false);
            TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
