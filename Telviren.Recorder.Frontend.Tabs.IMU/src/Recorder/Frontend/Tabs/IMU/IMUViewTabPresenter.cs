/*
 * Feeds the IMU tab from the recorder's streams. It subscribes to catalog entries that have an
 * NMEA, GPS or sensor grabber, turns incoming geographic coordinates and quaternion sensors into
 * orientation updates on the view, and keeps the newest NMEA sentence for each prefix. While
 * active, a 200 ms timer pushes those sentences to the view. The button bar's toggle drives Start
 * and Stop, and the bar is set to checked when it loads, which starts the flow. Message handling
 * and the timer share _lock and the sentence dictionary across threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Sensors;
using Telviren.SDK.Recorder.Interfaces;
using Timer = System.Timers.Timer;
using Telviren.SDK.Data.Types;
using OpenTK;

namespace Telviren.Recorder.Frontend.Tabs.IMU
{
    /// <summary>
    /// Presenter for the IMU tab.
    /// </summary>
    public class IMUViewTabPresenter : Telviren.Recorder.Frontend.Core.Presenter<IMUViewTab>
    {
        /// <summary>
        /// Guards _sentences between the stream callback and the timer thread; both use TryEnter,
        /// so a busy lock makes them skip that message or tick rather than wait.
        /// </summary>
        private object _lock = new object();

        private readonly IApplication _application;
        private Timer _timer;
        private bool _active;
        private IMUViewTabButtonBar _buttonBar;

        /// <summary>
        /// Keyed by the first five characters of each NMEA sentence, so "$GPGGA,..." and
        /// "$GPRMC,..." are held under "$GPGG" and "$GPRM", each replaced by its latest sentence.
        /// </summary>
        readonly Dictionary<string, string> _sentences = new Dictionary<string, string>();
        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="view">Device view.</param>
        /// <param name="application">Application used by presenter.</param>
        public IMUViewTabPresenter(IMUViewTab view, IMUViewTabButtonBar buttonBar, IApplication application) : base(view, application)
        {
            _buttonBar = buttonBar;
            _application = application;
            _application.StreamsManager.CatalogEntryAdded += OnCatalogEntryAdded;
            _buttonBar.GpsActiveButtonClicked += OnGpsActiveButtonClicked;
            _buttonBar.Load += OnButtonBarLoaded;
        }

        void OnButtonBarLoaded(object sender, EventArgs e)
        {
            // The setter is asynchronous; the CheckedChanged that follows raises
            // GpsActiveButtonClicked, which calls Start.
            _buttonBar.GpsActiveButtonChecked = true;
        }

        protected override void OnViewLoad(object sender, EventArgs e)
        {
            base.OnViewLoad(sender, e);
            // The getter reads false whenever the state cannot be fetched, and that leads to Stop
            // here.
            if (_buttonBar.GpsActiveButtonChecked)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        private void OnGpsActiveButtonClicked(object sender, EventArgs e)
        {
            if (_buttonBar.GpsActiveButtonChecked)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Monitor.TryEnter(_lock))
            {
                // Runs on a thread-pool timer thread; ToList copies the values, so the view
                // receives a snapshot.
                View.Sentences(_sentences.Values.ToList());
                Monitor.Exit(_lock);
            }
        }

        private void OnCatalogEntryAdded(object sender, ICatalogEntryAddedEventArgs e)
        {
            // An entry qualifies if any one of its grabbers is an NMEA grabber, has a GPS source
            // name or is a sensor grabber; a null subscription is left unhooked.
            if (e.Entry.Grabbers.Any(x => x.GrabberType.IsNmeaGrabber() || x.Name.IsGpsSourceId() || x.GrabberType.IsSensorGrabber()))
            {
                IStreamSubscription subscription = _application.StreamsManager.Subscribe(this, e.Entry);
                if (subscription != null)
                {
                    subscription.MessageReceived += OnMessageReceived;
                }
            }
        }

        private void OnMessageReceived(object sender, IMessageReceivedEventArgs e)
        {
            // Messages are dropped while stopped or while the timer holds the lock.
            if (_active && Monitor.TryEnter(_lock))
            {
                List<IGeographicCoordinate> coordinates = e.Message.Coordinates.OfType<IGeographicCoordinate>().ToList();
                foreach (IGeographicCoordinate coordinate in coordinates)
                {
                    UpdatePosition(coordinate);
                }

                foreach (ISensor sensor in e.Message.Sensors)
                {
                    // Only a one-dimensional vector of four values in quaternion units is treated
                    // as an orientation.
                    if (sensor.Structure == StructureTypes.VECTOR
                        && sensor.Dimension.Count() == 1
                        && sensor.Dimension.ElementAt(0) == 4
                        && sensor.Units == Units.Quaternion)
                    {
                        var values = sensor.DoubleValue.ToList();
                        // The sensor sends w first, so values 1 to 3 become x, y, z and value 0
                        // becomes w, in OpenTK's (x, y, z, w) order; for example, [1, 0, 0, 0]
                        // gives the identity rotation.
                        Quaterniond q = new Quaterniond(values[1], values[2], values[3], values[0]);
                        UpdatePosition(q);
                    }
                }
                Monitor.Exit(_lock);
            }
        }

        void UpdatePosition(Quaterniond q)
        {
            View.SetRotation(q);
        }


        int counter = 0;

        void Reproject(double roll, double pitch, double yaw)
        {
            if (counter == 500)
            {
                counter = 0;

                GeneralMatrix Rz = GeneralMatrix.Rotation(roll * 0.0174532925, pitch * 0.0174532925, yaw * 0.0174532925);


                GeneralMatrix n = new GeneralMatrix(new double[] { 0, 0, 1 }, 1);

                GeneralMatrix nrot = n * Rz;


                GeneralMatrix sub1 = new GeneralMatrix(new double[] { nrot.GetElement(0, 0), nrot.GetElement(0, 1) }, 1);
                GeneralMatrix sub2 = new GeneralMatrix(new double[] { nrot.GetElement(0, 1), nrot.GetElement(0, 2) }, 1);

                if (sub1.A[0][0] * sub1.A[0][1] > 0)
                {
                    sub1 = Transformations.Normalize(sub1);

                    roll = Math.Sign(sub1.GetElement(0, 0)) * Math.Sin(sub1.GetElement(0, 0)) * 57.2957795;
                }
                else
                {
                    roll = 0;
                }

                if (sub2.A[0][0] * sub2.A[0][1] > 0)
                {
                    sub2 = Transformations.Normalize(sub2);

                    pitch = Math.Sign(sub2.GetElement(0, 0)) * Math.Sin(sub2.GetElement(0, 0)) * 57.2957795;
                }
                else
                {
                    pitch = 0;
                }

                View.SetRollPitchYaw(roll,pitch,0);

            }
            counter++;
        }
        void UpdatePosition(IGeographicCoordinate coordinate)
        {
            // Angles reach the view only when all three are present and none is NaN; a triple
            // containing NaN is written to the console instead.
            if (coordinate.Pitch != null &&
                coordinate.Roll != null &&
                coordinate.Yaw != null)
            {
                if (!double.IsNaN(coordinate.Roll.Value) &&
                    !double.IsNaN(coordinate.Pitch.Value) &&
                    !double.IsNaN(coordinate.Yaw.Value))
                {
                    View.SetRollPitchYaw(coordinate.Roll.Value, coordinate.Pitch.Value, coordinate.Yaw.Value);

                }
                else
                {
                    Console.WriteLine("{0} {1} {2} ", coordinate.Roll.Value, coordinate.Pitch.Value, coordinate.Yaw.Value);
                }
            }

            // The sentence is stored even when the angles were missing; a sentence shorter than
            // five characters becomes its own key.
            if (coordinate.NMEA != null)
            {
                _sentences[coordinate.NMEA.Substring(0, Math.Min(5, coordinate.NMEA.Length))] = coordinate.NMEA;
            }
        }

        internal void Stop()
        {
            // Clearing _active makes OnMessageReceived ignore messages before the timer is
            // removed.
            _active = false;
            if (_timer != null)
            {
                _timer.Dispose();
            }
            _timer = null;

            View.ShowGpsSentences = false;
        }

        internal void Start()
        {
            _active = true;
            // Any previous timer is disposed, so repeated Start calls leave only one timer
            // running.
            if (_timer != null)
            {
                _timer.Dispose();
            }
            _timer = new Timer(200);
            _timer.Enabled = true;
            _timer.Elapsed += _timer_Elapsed;

            View.ShowGpsSentences = true;
        }
    }
}
