/*
 * Collects the NMEA sentences carried on the geographic coordinates of messages from each
 * subscribed catalog entry stream, keeps the newest sentence for each key, and parses the
 * collected set into one GPS reading raised through GpsReading. Initialize must be called first;
 * it hooks catalog entries, and each entry it subscribes to feeds AddNmeaString. The sentence
 * dictionary is shared by the message handlers and Update, so both use _lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.SDK.GIS.GPS;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Services
{
    [Export(typeof(IGPSService))]
    [Export(typeof(IService))]
    public class GPSService : IGPSService, IService, IDisposable
    {
        /// <summary>
        /// Shorter sentences are dropped because every key takes at least six characters.
        /// </summary>
        private const int MIN_NMEA_LENGTH = 6;
        public event EventHandler<GpsReadingEventArgs> GpsReading;

        private IStreamsManager _streamsManager;
        private readonly object _lock = new object();
        /// <summary>
        /// Newest sentence per key; it is cleared after each parse, so a reading uses only
        /// sentences received since the previous one.
        /// </summary>
        private Dictionary<string, string> _nmeas = new Dictionary<string, string>();

        private PeriodicUpdater<int> _updater;

        [ImportingConstructor]
        public GPSService(IStreamsManager streamsManager)
        {
            _streamsManager = streamsManager;
            // The int value is only there to fit the updater; Update ignores it.
            _updater = new PeriodicUpdater<int>(x => Update(x), TimeSpan.FromSeconds(1));
        }

        private void Update(int ignored)
        {
            lock (_lock)
            {
                var reading = GPSReading.Parse(_nmeas.Select(x => x.Value).ToList());
                if (GpsReading != null)
                    GpsReading(this, new GpsReadingEventArgs() { GPSReading = reading });
                _nmeas.Clear();
            }
        }

        private void OnCatalogEntryAdded(object sender, ICatalogEntryAddedEventArgs e)
        {
            // Subscribe can return null, and such an entry is skipped.
            var sub = _streamsManager.Subscribe(this, e.Entry);
            if (sub != null)
                sub.MessageReceived += OnMessageReceived;

        }

        private void AddNmeaString(string nmea)
        {
            if (nmea == null)
                return;
            if(nmea.Count() < MIN_NMEA_LENGTH)
                return;
            lock (_lock)
            {
                // The updater is given its chance to fire before the current sentence is stored.
                _updater.TryUpdate(0);

                string key;
                if (nmea.StartsWith("$GPGSV"))
                { 
                    //get the first ten characters, $GPGSV comes as several independent strings,
                    //so we need the extra specificity there
                    key = nmea.Substring(0, Math.Min(10, nmea.Length));
                }
                else
                {
                    // For example "$GPGGA,..." keys to "$GPGGA".
                    key = nmea.Substring(0, 6);
                }
                if (!_nmeas.ContainsKey(key))
                    _nmeas.Add(key, nmea);
                else
                {
                    // Replacing the value keeps only the newest sentence for each key.
                    _nmeas[key] = nmea;
                }
            }
        }

        private void OnMessageReceived(object sender, IMessageReceivedEventArgs e)
        {
            // Only geographic coordinates are read for NMEA text; other coordinate kinds are
            // skipped.
            List<IGeographicCoordinate> coordinates = e.Message.Coordinates.OfType<IGeographicCoordinate>().ToList();

            foreach (var coordinate in coordinates)
            {
                var nmea = coordinate.NMEA;
                AddNmeaString(nmea);
            }
           
        }

        public void Initialize()
        {
            // Without this call no streams are subscribed and no readings are raised.
            _streamsManager.CatalogEntryAdded += OnCatalogEntryAdded;
            
        }
        public void Dispose()
        {
          
        }
    }
}
