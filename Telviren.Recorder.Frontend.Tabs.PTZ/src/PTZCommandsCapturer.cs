/*
 * Records PTZ messages with their times while the presenter is capturing, then replays them in a
 * loop on a background thread when the presenter switches to play. The presenter's mode events
 * drive it: CAPTURING clears the list and adds a start marker, LIVE ends playback, and PLAY starts
 * the replay thread if there is something to play. Callers pass messages in through Store, which
 * keeps them only while capturing. Dispose ends the loop and waits for the thread to finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Recorder;
using Telviren.SDK.Recorder.Interfaces;
using System.Threading;

namespace Telviren.Recorder.Frontend.Tabs.PTZ
{
    class PTZCommandsCapturer : IDisposable
    {
        Thread _player;
        PTZTabPresenter _presenter;
        readonly List<RecordedMessage> _messages = new List<RecordedMessage>();
        /// <summary>
        /// Capture sets capture mode and clears the list under this lock, so a Store running at the
        /// same time either lands before the clear and is wiped, or lands after it and is kept.
        /// </summary>
        readonly object _lock = new Object();
        private Mode _mode = Mode.STOP;

        public PTZCommandsCapturer(PTZTabPresenter presenter)
        {
            this._presenter = presenter;

            _presenter.PTZModeChanged += new PTZTabPresenter.PTZModeChangedEventHandler(PTZModeChanged);
        }

        void PTZModeChanged(object sender, PTZTabPresenter.PTZMode mode)
        {
            // Once disposing, mode events are ignored, so no new capture or replay thread can
            // start.
            if (_mode == Mode.DISPOSING) return;

            switch (mode)
            {
                default:
                    break;

                case PTZTabPresenter.PTZMode.CAPTURING:
                    Capture();
                    break;

                case PTZTabPresenter.PTZMode.LIVE:
                    // Run checks the mode only at the top of its loop, so a replay waiting in
                    // Sleep still sends the message it is waiting on before it stops.
                    _mode = Mode.STOP;
                    break;

                case PTZTabPresenter.PTZMode.PLAY:
                    Play();
                    break;
            }

        }

        public void Dispose()
        {
            // Setting DISPOSING first ends Run's loop and stops the pending send; Join then waits
            // for the current Sleep to finish.
            _mode = Mode.DISPOSING;
            if (_player != null) _player.Join();
        }

        public void Store(IMessage message)
        {
            Store(message, DateTime.Now, null);
        }

        public void Store(IMessage message, ICatalogEntry entry)
        {
            Store(message, DateTime.Now, entry);
        }

        public void Store(IMessage message, DateTime date, ICatalogEntry entry)
        {
            lock (_lock)
            {
                // Messages that arrive outside capture mode are dropped.
                if (_mode != Mode.CAPTURE) return;

                _messages.Add(new RecordedMessage
                {
                    Time = date,
                    Message = message,
                    Entry = entry,
                });
            }
        }

        private void Capture()
        {
            lock (_lock)
            {
                _mode = Mode.CAPTURE;
                _messages.Clear();
            }
            // The null message records when capture began, so replay waits the same gap from then
            // to the first real command before sending it.
            Store(null);
        }

        private void Play()
        {
            lock (_lock)
            {
                // Fewer than two entries means there is only the start marker and nothing to
                // replay, so the mode falls back to LIVE.
                if (_messages.Count < 2)
                {
                    _presenter.RequestMode(PTZTabPresenter.PTZMode.LIVE);
                    return;
                }

                _mode = Mode.PLAY;
                _player = new Thread(Run);
                _player.Start();
            }
        }

        public void Run()
        {
            int index = 0;
            while (_mode == Mode.PLAY)
            {
                // Index 0 is the start marker, which is never sent; it serves only as the
                // reference time for entry 1.
                if (index == 0) index++;

                RecordedMessage message = _messages[index];
                RecordedMessage previousMessage = _messages[index-1];
                Thread.Sleep(message.Time - previousMessage.Time);

                // A Dispose during the wait sends nothing more.
                if (_presenter != null && _mode != Mode.DISPOSING)
                {
                    // An entry stored with a catalog entry is replayed to that entry; any other
                    // entry goes through the presenter's plain send.
                    if (message.Entry == null)
                    {
                        _presenter.SendMessage(message.Message);
                    }
                    else
                    {
                        _presenter.SendMessage(message.Entry, message.Message);
                    }
                }

                // Worked example: entries at 0s (marker), 2s and 5s replay as: wait 2s, send entry
                // 1; wait 3s, send entry 2; wrap to 0, which is bumped to 1; wait 2s, send entry 1
                // again, and so on while the mode stays PLAY.
                index = (index + 1) % _messages.Count;
            }
        }

        #region nested message
        class RecordedMessage
        {
            public DateTime Time { get; set; }
            public IMessage Message { get; set; }
            public ICatalogEntry Entry { get; set; }
        }
        #endregion

        enum Mode
        {
            CAPTURE,
            PLAY,
            STOP,
            DISPOSING,
        }
    }

}
