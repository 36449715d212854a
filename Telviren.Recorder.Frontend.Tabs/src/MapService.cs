/*
 * Tracks the current geographic position from live stream messages and uses it to steer the
 * recorder, while also building map layers for display. Initialize collects shape file paths,
 * starts a background thread that loads recorded tracks from index files into LoadedPaths, and
 * subscribes to catalog and recorder events. Each new catalog entry is subscribed, and its
 * messages flow into ProcessCoordinate and ProcessEvent. ProcessCoordinate stores the last
 * position under a lock, checks it against RecordingAreas to start, stop or rename the recording
 * through the recorder client, and adds breadcrumbs while the pipeline reports Recording.
 * Recording areas are loaded from and saved to files with DataContractSerializer, and Dispose sets
 * a flag that the loader thread checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using GMap.NET;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.Recorder.Frontend.Tabs.Configuration;
using Telviren.SDK.Messages;
using Telviren.SDK.ProtocolBuffers;
using ProtoBuf;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Events;
using Telviren.SDK.Math.Graph.PointReduction;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.Enumerations;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.Recorder.Frontend.Core.Utilities;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// Exported under two contracts, so importers of either interface can receive this class.
    /// </summary>
    [Export(typeof(IService))]
    [Export(typeof(IMapService))]
    public class MapService : IMapService, IDisposable
    {

        /// <summary>
        /// Consumers get a read-only wrapper over _events, so they see additions but only this
        /// class can add events.
        /// </summary>
        public ReadOnlyObservableCollection<ILocalizedEvent> Events { get { return _eventsReadOnly; } }
        public ObservableCollection<PointLatLng> BreadCrumbs { get { return _breadCrumbs; } }
        public ObservableCollection<List<PointLatLng>> LoadedPaths { get { return _loadedPaths; } }
        internal ObservableCollection<MapPolygon> RecordingAreas { get { return _recordingAreas; } }
        /// <summary>
        /// A new DirectoryInfo is built from the configured data directory on each read; the folder
        /// is not created here.
        /// </summary>
        private DirectoryInfo RecordingAreaStorage { get { return new DirectoryInfo(Path.Combine(_settings.DataDirectory.FullName, "RecordingAreas")); } }
        internal List<string> ShapeFiles { get { return _shapeFiles; } }

        private bool _disposed;
        private Thread _backgroundThread;
        private string _originalRecordingName;
        private IRecordingArea _currentRecordingArea;

        private DateTime _lastCheckTime = DateTime.MinValue;
        private TimeSpan _enterCheckInterval = DefaultEnterCheckInterval;
        private TimeSpan _exitCheckInterval = DefaultExitCheckInterval;

        private readonly List<string> _shapeFiles = new List<string>();
        private readonly object _lastPositionLock = new object();
        private ObservableCollection<ILocalizedEvent> _events = new ObservableCollection<ILocalizedEvent>();
        private ObservableCollection<PointLatLng> _breadCrumbs = new ObservableCollection<PointLatLng>();
        private ObservableCollection<List<PointLatLng>> _loadedPaths = new ObservableCollection<List<PointLatLng>>();
        private ObservableCollection<MapPolygon> _recordingAreas = new ObservableCollection<MapPolygon>();
        private readonly ReadOnlyObservableCollection<ILocalizedEvent> _eventsReadOnly;

        private static readonly TimeSpan DefaultEnterCheckInterval = TimeSpan.FromSeconds(1);

        private static readonly TimeSpan DefaultExitCheckInterval = TimeSpan.FromSeconds(15);

        [ImportingConstructor]
        public MapService(ISettings settings, IRecorderClient recorderClient, IStreamsManager streamsManager)
        {
            // The wrapper tracks _events itself, and this class never reassigns _events, so the
            // two stay in step.
            _eventsReadOnly = new ReadOnlyObservableCollection<ILocalizedEvent>(_events);
            _settings = settings;
            _streamsManager = streamsManager;
            _recorderClient = recorderClient;
            // Both handlers keep _acceptCoordinates in line with the pipeline's recording state,
            // whether that state is pushed or returned from a request.
            recorderClient.NewPipelineState += OnNewPipelineState;
            recorderClient.GetPipelineStateCompleted += OnGetPipelineState;
            // Breadcrumb samples pass through a PeriodicUpdater built with a one-second interval,
            // which hands latitude and longitude to AddBreadCrumb.
            _breadCrumbUpdater = new PeriodicUpdater<double, double>((lat, lon) => AddBreadCrumb(lat, lon), TimeSpan.FromSeconds(1));
        }

        public void Initialize()
        {
            _enterCheckInterval = _settings.GetOrDefault("Services.RecordingControl.EnterCheckInterval", DefaultEnterCheckInterval);
            _exitCheckInterval = _settings.GetOrDefault("Services.RecordingControl.ExitCheckInterval", DefaultExitCheckInterval);
            var shapeDir = _settings.GetPage<IMapSettingsPage>().ServicesMapsShapeDirectory;
            if (!String.IsNullOrEmpty(shapeDir))
            {
                var di = new DirectoryInfo(shapeDir);
                // The pattern "*shp" has no dot, so any file whose name ends in "shp" is taken,
                // and a directory that does not exist is skipped.
                foreach (var item in di.Exists ? di.EnumerateFiles("*shp") : Enumerable.Empty<FileInfo>())
                {
                    ShapeFiles.Add(item.FullName);
                }
            }

            // The thread is created on every call but started only when a GPS directory is
            // configured; Initialize is meant to run once, since a second call would add the shape
            // files and event handlers again.
            _backgroundThread = new Thread(ReadFromGpsDirectory);
            {
                
                var gpsDir = _settings.GetPage<IMapSettingsPage>().ServicesMapsGpsDirectory;
                if (!String.IsNullOrEmpty(gpsDir))
                {
                    _gpsDirectory = new DirectoryInfo(gpsDir);
                    _backgroundThread.Start();
                }

                _streamsManager.CatalogEntryAdded += OnCatalogEntryAdded;
                _recorderClient.SetRecordingNameCompleted += RecorderClient_SetRecordingNameCompleted;
                _recorderClient.GetRecordingNameCompleted += RecorderClient_GetRecordingNameCompleted;
                // On each connection the recording name is requested, which seeds
                // _originalRecordingName.
                _recorderClient.Connected += RecorderClient_Connected;
            }
        }

        private void OnGetPipelineState(object sender, IGetPipelineStateCompletedEventArgs e)
        {
            NewRecordingState(e.RecordingState);
        }

        private void OnNewPipelineState(object sender, INewPipelineStateEventArgs e)
        {
            NewRecordingState(e.RecordingState);
        }

        /// <summary>
        /// True only while the last reported state is Recording, and breadcrumbs are added only
        /// then.
        /// </summary>
        private bool _acceptCoordinates;
        private readonly ISettings _settings;
        private readonly IRecorderClient _recorderClient;
        private readonly IStreamsManager _streamsManager;
        private DirectoryInfo _gpsDirectory;
        private readonly PeriodicUpdater<double, double> _breadCrumbUpdater;
        /// <summary>
        /// _lastPosition and _lastPositionReceived are written and read together under
        /// _lastPositionLock, so a reader never sees one without the other.
        /// </summary>
        private IGeographicCoordinate _lastPosition;
        private DateTime _lastPositionReceived;

        private void NewRecordingState(RecordingState state)
        {
            _acceptCoordinates = state == RecordingState.Recording;
        }

        private void ReadFromGpsDirectory()
        {
            // Runs on the background thread; files are read one after another, and _disposed is
            // checked between files so disposal stops the scan after the current file.
            if (_gpsDirectory != null && _gpsDirectory.Exists)
            {
                var indexFiles = Directory.GetFiles(_gpsDirectory.FullName, "*.idx", SearchOption.AllDirectories).Select(x => new FileInfo(x)).Where(x => x.Exists);

                foreach (var indexFile in indexFiles)
                {
                    if (_disposed)
                    {
                        break;
                    }
                    ReadFromGpsFile(indexFile);
                }
            }
        }

        private void ReadFromGpsFile(FileInfo file)
        {
            var points = new List<IGeographicCoordinate>();
            // FileShare.ReadWrite lets the file be read while another process still has it open
            // for writing.
            using (var stream = File.Open(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // CanRead stays true at end of file, so the loop ends through the catch: any
                // exception while reading or transforming a record, including running out of data,
                // stops this file and keeps the points gathered so far.
                while (stream.CanRead && !_disposed)
                {
                    try
                    {
                        var idx = Serializer.DeserializeWithLengthPrefix<IndexEntry>(stream, PrefixStyle.Base128);
                        var msg = MessageTransformFactory.TransformMessage(idx);
                        points.AddRange(msg.Coordinates.OfType<IGeographicCoordinate>());
                    }
                    catch
                    {
                        break;
                    }

                }

            }

            if (!_disposed)
            {
                // Points without latitude or longitude are dropped before reduction, and the
                // reduced list becomes one path in LoadedPaths; nothing is added once disposed.
                points = RamerDouglasPeuker.Reduce(points.Where(x => x.Latitude != null && x.Longitude != null)).ToList();
                LoadedPaths.Add(points.Select(x => new PointLatLng(x.Latitude.Value, x.Longitude.Value)).ToList());
            }
        }

        private void AddBreadCrumb(double lat, double lon)
        {
            BreadCrumbs.Add(new PointLatLng(lat, lon));
        }

        private void RecorderClient_Connected(object sender, EventArgs e)
        {
            // Passes this service as the user state of the request.
            _recorderClient.GetRecordingNameAsync(this);
        }

        private void RecorderClient_GetRecordingNameCompleted(object sender, IGetRecordingNameCompletedEventArgs e)
        {
            // Only the first non-empty name is kept, whether it comes from a get or a set
            // completion, so later renames by recording areas leave it untouched and it can be
            // restored when an area is left.
            if (String.IsNullOrEmpty(_originalRecordingName))
            {
                _originalRecordingName = e.RecordingName;
            }
        }
        private void RecorderClient_SetRecordingNameCompleted(object sender, ISetRecordingNameCompletedEventArgs e)
        {
            if (String.IsNullOrEmpty(_originalRecordingName))
            {
                _originalRecordingName = e.NewRecordingName;
            }
        }


        private void OnCatalogEntryAdded(object sender, ICatalogEntryAddedEventArgs e)
        {
            // A null subscription means the entry is ignored.
            var sub = _streamsManager.Subscribe(this, e.Entry);
            if (sub != null)
            {
                sub.MessageReceived += OnMessageReceived;
            }
        }

        private void OnMessageReceived(object sender, IMessageReceivedEventArgs e)
        {
            // Coordinates are listed once so the events of the same message can be tied to them.
            var coordinates = e.Message.Coordinates.OfType<IGeographicCoordinate>().ToList();
            foreach (var coordinate in coordinates)
            {
                ProcessCoordinate(coordinate);
            }

            var events = e.Message.Events.OfType<IGenericEvent>().ToList();
            foreach (var evt in events)
            {
                ProcessEvent(evt, coordinates);
            }
        }

        private void ProcessEvent(IGenericEvent evt, List<IGeographicCoordinate> geoCoordinates)
        {
            // An event is placed at the first geographic coordinate of its message; events from
            // messages without such a coordinate are dropped.
            if (geoCoordinates.Count > 0)
            {
                _events.Add(new LocalizedEvent { Coordinate = geoCoordinates[0], Event = evt });
            }
        }

        public IGeographicCoordinate GetCurrentPosition(TimeSpan maxAge)
        {
            lock (_lastPositionLock)
            {
                // Example: with maxAge of 5 seconds, a position received 7 seconds ago yields null
                // and one received 3 seconds ago is returned; both times use local DateTime.Now.
                return (_lastPosition == null || DateTime.Now - _lastPositionReceived > maxAge) ? null : _lastPosition;
            }
        }

        private void ProcessCoordinate(IGeographicCoordinate coordinate)
        {
            // A coordinate missing latitude or longitude is ignored entirely: no position update,
            // area check or breadcrumb.
            if (coordinate.Latitude != null && coordinate.Longitude != null)
            {
                lock (_lastPositionLock)
                {
                    _lastPosition = coordinate;
                    _lastPositionReceived = DateTime.Now;
                }
                IRecordingArea newArea = null;

                // Areas are checked in collection order and the first containing the point wins;
                // ContainsPoint takes longitude first. If that area is already current, its
                // settings are not applied again, so recorder calls happen only on entering.
                foreach (var recordingArea in RecordingAreas)
                {
                    if (recordingArea.ContainsPoint(coordinate.Longitude.Value, coordinate.Latitude.Value))
                    {
                        newArea = recordingArea;
                        if (ReferenceEquals(recordingArea, _currentRecordingArea))
                            break;
                        ApplyRecordingAreaSettings(recordingArea);
                        break;
                    }
                    
                }

                // Settings are reversed only when the point lies in no area at all.
                if (_currentRecordingArea != null && newArea == null)
                {
                    ReverseRecordingAreaSettings(_currentRecordingArea);
                }

                _currentRecordingArea = newArea;
                _lastCheckTime = DateTime.Now;

                if (_acceptCoordinates)
                {
                   _breadCrumbUpdater.TryUpdate(coordinate.Latitude.Value, coordinate.Longitude.Value);
                }
            }
        }

        private void ReverseRecordingAreaSettings(IRecordingArea area)
        {
            // The captured name is restored, then the area's behaviour is undone: leaving an
            // include area stops recording and leaving an exclude area starts it again.
            if (!String.IsNullOrEmpty(_originalRecordingName))
            {
                _recorderClient.SetRecordingNameAsync(_originalRecordingName, this);
            }
            if (area.Behaviour == RecordingBehaviour.IncludeArea)
            {
                _recorderClient.StopRecordingAsync();
            }
            else if (area.Behaviour == RecordingBehaviour.ExcludeArea)
            {
                _recorderClient.StartRecordingAsync();
            }
        }

        private void ApplyRecordingAreaSettings(IRecordingArea area)
        {
            // Example: entering an IncludeArea named X renames the recording to X and starts
            // recording, while an ExcludeArea stops it; an empty name leaves the current name.
            if (!String.IsNullOrEmpty(area.RecordingName))
            {
                _recorderClient.SetRecordingNameAsync(area.RecordingName, this);
            }
            if (area.Behaviour == RecordingBehaviour.IncludeArea)
            {
                _recorderClient.StartRecordingAsync();
            }
            else if (area.Behaviour == RecordingBehaviour.ExcludeArea)
            {
                _recorderClient.StopRecordingAsync();
            }
        }

        internal void LoadRecordingAreas(string path)
        {
            var serializer = new DataContractSerializer(typeof(List<SerializedRecordingArea>));
            // FileMode.Open throws if the file is missing; loaded areas are appended to those
            // already present rather than replacing them.
            using (var stream = File.Open(path, FileMode.Open))
            {
                var areas = (List<SerializedRecordingArea>)serializer.ReadObject(stream);
                foreach (var area in areas)
                {
                    // Each polygon carries its area's behaviour and recording name in Data, with
                    // an empty label.
                    RecordingAreas.Add(new MapPolygon(area.Points, "")
                    {
                        IsHitTestVisible = true,
                        Data = new MapPolygon.PolygonData()
                        {
                            Behaviour = area.Behaviour,
                            RecordingName = area.RecordingName
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Defines the file format shared by LoadRecordingAreas and SaveRecordingAreas; changing
        /// its members changes which existing files can be read.
        /// </summary>
        [DataContract]
        private class SerializedRecordingArea
        {
            [DataMember]
            public List<PointLatLng> Points { get; set; }
            [DataMember]
            public string RecordingName { get; set; }
            [DataMember]
            public RecordingBehaviour Behaviour { get; set; }
        }

        internal void SaveRecordingAreas(string path)
        {
            var serializer = new DataContractSerializer(typeof(List<SerializedRecordingArea>));
            // FileMode.Create replaces any existing file at the path.
            using (var stream = File.Open(path, FileMode.Create))
            {
                var areas = _recordingAreas.Select(x => new SerializedRecordingArea()
                {
                    Behaviour = x.Behaviour,
                    Points = x.Points,
                    RecordingName = x.RecordingName
                }).ToList();
                serializer.WriteObject(stream, areas); 
            }
        }

        public void Dispose()
        {
            // Sets the flag that ReadFromGpsDirectory and ReadFromGpsFile check, so the loader
            // thread stops at its next check.
            _disposed = true;
        }
    }
}
