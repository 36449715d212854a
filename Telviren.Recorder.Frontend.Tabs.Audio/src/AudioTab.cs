/*
 * A user control that stacks left and right waveform plotters in the designer's two-row table and
 * passes incoming audio to a player. Constructing it with an application creates its
 * AudioPresenter, which subscribes to audio streams and calls AddMessage. For each IAudio payload,
 * the full bytes are buffered for playback and split into left and right arrays for plotting.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Audio;
using Telviren.SDK.Audio.GUI;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Data;

namespace Telviren.Recorder.Frontend.Tabs.Audio
{
    public partial class AudioTab : UserControlView
    {
        /// <summary>
        /// The same presenter instance is also assigned to the base Presenter property.
        /// </summary>
        private readonly AudioPresenter _presenter;
        private WaveFormPlotter _leftChannel;
        private WaveFormPlotter _rightChannel;

        AudioPlayer _player = new AudioPlayer(44100, 2, false);
        object _locker = new object();

        public IApplication Application { get; private set; }

        public ITabPresenter TabPresenter { get; private set; }

        public AudioTab()
        {
            InitializeComponent();

            _leftChannel = new WaveFormPlotter("Left-Channel", Color.LightGreen);
            _leftChannel.Dock = DockStyle.Fill;

            _rightChannel = new WaveFormPlotter("Right-Channel", Color.LightBlue);
            _rightChannel.Dock = DockStyle.Fill;

            Controls.Add(_leftChannel);

            _player.BufferedDurationMin = 1;
            _player.BufferedDurationMax = 0;

            // The plotters fill rows 0 and 1 of the table, which the designer sizes at 50 percent
            // each.
            tableLayoutPanel1.Controls.Add(_leftChannel, 0, 0);
            tableLayoutPanel1.Controls.Add(_rightChannel, 0, 1);
        }

        public AudioTab(IApplication application) : this(application, null)
        {
        }

        /// <summary>
        /// The parameterless constructor runs first, so the controls exist before the presenter
        /// subscribes and can call AddMessage.
        /// </summary>
        public AudioTab(IApplication application, ITabPresenter dockedPresenter) : this()
        {
            TabPresenter = dockedPresenter;
            Application = application;
            Presenter = _presenter = new AudioPresenter(this, application, TabPresenter);
        }

        public void AddMessage(IMessage Message)
        {
            
            // TryEnter does not wait: if another call holds the lock, the message is dropped
            // rather than queued.
            if (_player != null && System.Threading.Monitor.TryEnter(_locker))
            {
                try
                {
                    foreach (var audioMessage in Message.Data.OfType<IAudio>())
                    {
                        // Each half has half the payload length, because data is read as 4-byte
                        // frames with two bytes for left followed by two for right.
                        byte[] l = new byte[audioMessage.Data.Length / 2];
                        byte[] r = new byte[audioMessage.Data.Length / 2];
                        // Example: at i=4, bytes 4-5 go to l[2] and l[3], and bytes 6-7 go to r[2]
                        // and r[3]. With a 10-byte payload the loop stops after i=4, so l[4] and
                        // r[4] stay zero.
                        for (int i = 0; i + 3 < audioMessage.Data.Length; i += 4)
                        {
                            l[i / 2] = audioMessage.Data[i];
                            l[i / 2 + 1] = audioMessage.Data[i + 1];
                            r[i / 2] = audioMessage.Data[i + 2];
                            r[i / 2 + 1] = audioMessage.Data[i + 3];
                        }
                        // The player gets the whole interleaved payload, not the split halves.
                        _player.AddToBuffer(audioMessage.Data);
                        _leftChannel.Plot(l);
                        _rightChannel.Plot(r);
                    }
                }
                finally
                {
                    // Released in finally, so an exception from buffering or plotting does not
                    // leave the lock held and block every later message.
                    System.Threading.Monitor.Exit(_locker);
                }
            }
        }
    }
}
