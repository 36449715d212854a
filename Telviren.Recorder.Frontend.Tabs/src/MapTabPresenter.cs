/*
 * Drives the map tab: it connects button-bar and view events to the map service's recording areas,
 * breadcrumbs, events and loaded paths, and feeds GPS position and heading from subscribed streams
 * into the view. When a catalog entry with a GPS or NMEA grabber is added, the presenter
 * subscribes to it. Each geographic coordinate in the received messages goes to periodic updaters,
 * and they pass it on to the view. Map settings are applied when the view initializes and again
 * whenever the settings page saves. Coordinates are dropped until OnViewLoad has run.
 */
using System;
using System.Linq;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using GMap.NET.MapProviders;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.Specialized;
using Telviren.SDK.GIS.GPS;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Tabs.Messages;
using Telviren.SDK.Interfaces.Enumerations;
using System.IO;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.Recorder.Frontend.Tabs.Configuration;
using System.ComponentModel;
using Telviren.SDK.Interfaces.Messages.Coordinates;

namespace Telviren.Recorder.Frontend.Tabs
{
	public class MapTabPresenter : Presenter<MapTab>
	{
		#region Constant values
		/// <summary>
		/// Guards reads and writes of _previousCoordinate in UpdateHeading.
		/// </summary>
		object _previousCoordinateLock = new object();
		#endregion
		#region Updaters
		/// <summary>
		/// Position and heading reach the view through these updaters, each built with a
		/// half-second period, rather than directly.
		/// </summary>
		PeriodicUpdater<double> _headingUpdater;
		PeriodicUpdater<double, double> _positionUpdater;
		#endregion

		readonly IApplication _application;

		/// <summary>
		/// Looked up in Application.Services on every access, so it is null when no MapService is
		/// registered; handlers check for null before use.
		/// </summary>
		MapService MapService
		{
            get { return Application.Services.OfType<MapService>().FirstOrDefault(); }
		}
		#region State
		/// <summary>
		/// Last coordinate that had a latitude and longitude, used as the start point when heading
		/// is estimated from movement.
		/// </summary>
		IGeographicCoordinate _previousCoordinate;
		#endregion
		#region UI
		MapTabButtonBar _buttonBar;
		/// <summary>
		/// Set at the end of OnViewLoad; ProcessCoordinate ignores coordinates until then.
		/// </summary>
		bool _viewLoaded;
		#endregion
		private readonly IMapSettingsPage _mapSettings;
        /// <summary>
        /// Created lazily by GetMapProvider and reused on later settings saves.
        /// </summary>
        private MBTilesMapProvider _MBTilesMapProvider;

		public MapTabPresenter(MapTab view, MapTabButtonBar buttonBar, IApplication application)
			: base(view, application)
		{
			_application = application;
			_buttonBar = buttonBar;
		    _mapSettings = application.Settings.GetPage<IMapSettingsPage>();
		    // Saving the settings page reapplies zoom limits, icon, offline mode and provider to
		    // the view.
		    _mapSettings.SettingsSaving += _mapSettings_SettingsSaving;
			_headingUpdater = new PeriodicUpdater<double>(heading => View.SetHeading(heading), TimeSpan.FromSeconds(0.5));
            _positionUpdater = new PeriodicUpdater<double, double>(OnUpdatedPosition, TimeSpan.FromSeconds(0.5));

            // GPS subscriptions are made per catalog entry as entries are added.
            _application.StreamsManager.CatalogEntryAdded += OnCatalogEntryAdded;

			buttonBar.EditGeometryPropertiesClick += buttonBar_EditGeometryPropertiesClick;
            buttonBar.ZoomInButtonClick += OnZoomInButtonClicked;
			buttonBar.ZoomOutButtonClick += OnZoomOutButtonClicked;
			buttonBar.DrawingModeButtonClick += OnDrawingModeButtonClicked;
			buttonBar.Load += OnButtonBarLoaded;

			buttonBar.DeleteButtonClick += OnButtonBarDeleteButtonClick;
			buttonBar.SaveButtonClick += OnButtonBarSaveButtonClick;
			buttonBar.OpenButtonClick += OnButtonBarOpenButtonClick;
			buttonBar.RemoveGpsButtonClick += OnButtonBarRemoveGpsButtonClick;

			View.MapDragged += OnMapDragged;
			View.ImportTilesDone += OnImportTilesDone;
			View.SelectedPolygonChanged += View_SelectedPolygonChanged;
			View.PolygonDrawingCompleted += View_PolygonDrawingCompleted;
		}

        void _mapSettings_SettingsSaving(object sender, CancelEventArgs e)
        {
            // ApplySettings runs before the zoom calls, so they act on the new provider and zoom
            // limits.
            ApplySettings();
            View.ZoomIn();
            View.ZoomOut();
        }

        void OnButtonBarRemoveGpsButtonClick(object sender, EventArgs e)
		{
			View.ClearRouteMarkers();
		}

		void OnButtonBarOpenButtonClick(object sender, EventArgs e)
		{
			// Without a map service the file dialog is not shown at all.
			if (MapService != null)
			{
                var fileBrowser = new OpenFileDialog();
			    fileBrowser.Filter = "All supported files|*.xml;*.shp|XML Files (*.xml)|*.xml|SHP Files (*.shp)|*.shp";

				if (fileBrowser.ShowDialog(View.FindForm()) == DialogResult.OK)
				{
					// Lower-casing lets ".XML" or ".Shp" match; any other extension is ignored.
					var extension = Path.GetExtension(fileBrowser.FileName).ToLowerInvariant();
					if (extension == ".xml")
					{
						MapService.LoadRecordingAreas(fileBrowser.FileName);
					}
					else if (extension == ".shp")
					{
						// A shapefile also needs color, outline-only and SRID; cancelling this
						// second dialog loads nothing.
						var dialog = new ShapeFileDialog();
						if (dialog.ShowDialog() == DialogResult.OK)
						{
							View.LoadShapeFile(fileBrowser.FileName, dialog.Color, dialog.OutlineOnly, dialog.SRID);
						}
					}
				}
			}
		}

        void OnUpdatedPosition(double lat, double lon)
        {
            View.SetCurrentPosition(lat, lon, _buttonBar.LockOnPositionChecked);
        }

		void OnButtonBarSaveButtonClick(object sender, EventArgs e)
		{
			if (MapService != null)
			{
                var saveFileDialog = new SaveFileDialog();
			    saveFileDialog.Filter = "XML Files (*.xml)|*.xml";

                if (saveFileDialog.ShowDialog(View.FindForm()) == DialogResult.OK)
				{
					MapService.SaveRecordingAreas(saveFileDialog.FileName);
				}
			}
		}

		void OnButtonBarDeleteButtonClick(object sender, EventArgs e)
		{
			if (MapService != null && View.SelectedPolygon != null)
			{
				// Removing raises CollectionChanged, and RecordingAreas_CollectionChanged,
				// subscribed in OnViewLoad, then redraws the areas.
				MapService.RecordingAreas.Remove(View.SelectedPolygon);
				View.SelectedPolygon = null;
			}
		}

		/// <summary>
		/// Redraws the whole set on any change, so removals and resets show too.
		/// </summary>
		void RecordingAreas_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (MapService != null)
			{
				View.UpdateRecordingsAreas(MapService.RecordingAreas);
			}
		}

		void View_PolygonDrawingCompleted(object sender, MapTab.PolygonDrawingCompletedEventArgs e)
		{
			if (MapService != null)
			{
				// The view is not drawn here; the CollectionChanged handler redraws it after the
				// add.
				MapService.RecordingAreas.Add(e.Polygon);
			}
		}

		void buttonBar_EditGeometryPropertiesClick(object sender, EventArgs e)
		{
			if (View.SelectedPolygon != null)
			{
				// The dialog edits the polygon's Data; only OK writes the result back.
				var dialog = new GeometryPropertiesDialog(View.SelectedPolygon.Data);

				if (dialog.ShowDialog(View.FindForm()) == DialogResult.OK)
				{
					View.SelectedPolygon.Data = dialog.Result;
				}
			}
		}

		void OnDrawingModeButtonClicked(object sender, EventArgs e)
		{
			View.DrawingMode = _buttonBar.DrawingMode;
		}

		void OnButtonBarLoaded(object sender, EventArgs e)
		{
		}

		void OnMapDragged(object sender, System.EventArgs e)
		{
			// Unchecking the lock means later position updates pass false as the lock flag to
			// SetCurrentPosition.
			_buttonBar.LockOnPositionChecked = false;
		}

		void View_SelectedPolygonChanged(object sender, System.EventArgs e)
		{
			_buttonBar.PolygonEditButtonsVisible = View.SelectedPolygon != null;
		}

		void OnZoomOutButtonClicked(object sender, EventArgs e)
		{
			View.ZoomOut();
		}

		void OnZoomInButtonClicked(object sender, EventArgs e)
		{
			View.ZoomIn();
		}

		/// <summary>
		/// The initial zoom is set only here, not in ApplySettings, so a settings save keeps the
		/// user's current zoom.
		/// </summary>
		protected override void OnViewInitialized(object sender, EventArgs e)
		{
			ApplyInitialSettings();
			ApplySettings();
		}

		void ApplyInitialSettings()
		{
			View.Zoom = _mapSettings.TabsMapInitialZoom;
		}

		protected override void OnViewLoad(object sender, EventArgs e)
		{
			if (MapService != null)
			{
				// Existing areas are drawn first, then the handler is subscribed for later
				// changes.
				View.UpdateRecordingsAreas(MapService.RecordingAreas);
				MapService.RecordingAreas.CollectionChanged += RecordingAreas_CollectionChanged;

				// The current contents are drawn first, then the handler is subscribed for later
				// additions. Handlers only look at NewItems, so removals and resets are not
				// reflected in the view.
				View.AddBreadCrumbs(MapService.BreadCrumbs.ToList());
				MapService.BreadCrumbs.CollectionChanged += OnServiceBreadCrumbsCollectionChanged;

				// Events are drawn through INotifyCollectionChanged with an inline handler that,
				// like the others, only adds new items.
				View.AddEvents(MapService.Events);
				((INotifyCollectionChanged)MapService.Events).CollectionChanged += (s, a) => { if (a.NewItems != null) View.AddEvents(a.NewItems.Cast<ILocalizedEvent>()); };

				View.AddLoadedPaths(MapService.LoadedPaths.ToList());
				MapService.LoadedPaths.CollectionChanged += OnServiceLoadedPathsCollectionChanged;

				// All shapefiles from the configured directory share one color, outline and SRID
				// chosen in a single dialog; cancelling skips every one of them.
				if (MapService.ShapeFiles != null && MapService.ShapeFiles.Count > 0)
				{
					var dialog = new ShapeFileDialog
				    {
				        Text = string.Format("Configure properties for shapes from {0}",
				            _mapSettings.ServicesMapsShapeDirectory),
				        Width = 600
				    };

				    if (dialog.ShowDialog() == DialogResult.OK)
					{
						var color = dialog.Color;
						var outline = dialog.OutlineOnly;
						var srid = dialog.SRID;

						foreach (var shpFile in MapService.ShapeFiles)
						{
							View.LoadShapeFile(shpFile, color, outline, srid);
						}
					}
				}
			}

			// View initialization is async, need to keep this around
			_viewLoaded = true;
		}

		void OnServiceLoadedPathsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				// Each new item is a whole path, a list of points.
				View.AddLoadedPaths(e.NewItems.Cast<List<PointLatLng>>());
			}
		}

		void OnServiceBreadCrumbsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				View.AddBreadCrumbs(e.NewItems.Cast<PointLatLng>());
			}
		}

		void OnImportTilesDone(object sender, MapTab.ImportTilesDoneEventArgs e)
		{
			try
			{
				// Records the tiles file's last write time; any exception from reading it or
				// storing it is discarded.
				Application.PersistentStorage["Tabs.Map.LastTilesFileModificationDate"] = File.GetLastWriteTime(e.Path);
			}
			catch
			{
			}
		}

		void ApplySettings()
		{
			View.MinZoom = _mapSettings.TabsMapMinZoom;
			View.MaxZoom = _mapSettings.TabsMapMaxZoom;
			View.IconRotation = _mapSettings.TabsMapIconRotation;
			View.PositionIconPath = _mapSettings.TabsMapIcon;
			// OfflineMode is set before MapProvider because GetMapProvider turns it off when an
			// MBTiles file opens.
			View.OfflineMode = _mapSettings.TabsMapOfflineMode;
			View.MapProvider = GetMapProvider();
		}

		/// <summary>
		/// Picks a provider by the settings name: MBTiles when the name matches its identifier and
		/// a file is configured; otherwise the public static GMapProviders field whose name starts
		/// with the setting, ignoring case, shortest name first; otherwise GoogleMap. For example,
		/// with fields "AbMap" and "AbHybridMap", the setting "ab" gives AbMap.
		/// </summary>
		GMapProvider GetMapProvider()
		{
			var mapProvider = _mapSettings.TabsMapProvider;
			if (!string.IsNullOrEmpty(mapProvider))
			{
			    if (mapProvider == MBTilesMapProvider.Identifier()
			        && !string.IsNullOrEmpty(_mapSettings.ServicesMapsMbTilesFile))
			    {
			        if (_MBTilesMapProvider == null)
			        {
			            _MBTilesMapProvider = new MBTilesMapProvider();
			        }
			        // If Init throws, a message box appears, OfflineMode keeps its settings value,
			        // and the same provider instance is still returned.
			        try
			        {
			            _MBTilesMapProvider.Init(_mapSettings.ServicesMapsMbTilesFile);
			            View.OfflineMode = false;
			        }
			        catch
			        {
			            MessageBox.Show("Could not open MBTiles file.");
			        }
			        return _MBTilesMapProvider;
			    }

				var providerFields =
					typeof(GMapProviders).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Where(
						x => typeof(GMapProvider).IsAssignableFrom(x.FieldType)).OrderBy(x => x.Name.Length);
				var selected = providerFields.FirstOrDefault(x => x.Name.StartsWith(mapProvider, StringComparison.OrdinalIgnoreCase));
				if (selected != null)
				{
					return (GMapProvider) selected.GetValue(null);
				}
			}
			return GMapProviders.GoogleMap;
		}

		void OnCatalogEntryAdded(object sender, ICatalogEntryAddedEventArgs e)
		{
		    // The entry is subscribed if any grabber has a GPS grabber type, a GPS source id as
		    // its name, or an NMEA grabber name.
		    if (e.Entry.Grabbers.Any(x => x.GrabberType.IsGpsGrabberType() || x.Name.IsGpsSourceId() || x.Name.IsNmeaGrabber()))
			{
				var subscription = _application.StreamsManager.Subscribe(this, e.Entry);
				if (subscription != null)
				{
					subscription.MessageReceived += ProcessMessage;
				}
			}
		}

		void ProcessMessage(object sender, IMessageReceivedEventArgs e)
		{
			// Coordinates that are not geographic are skipped.
			foreach (var coordinate in e.Message.Coordinates.OfType<IGeographicCoordinate>())
			{
			    ProcessCoordinate(coordinate);
			}
		}

		private void ProcessCoordinate(IGeographicCoordinate coordinate)
		{
			if (_viewLoaded)
			{
				UpdatePosition(coordinate);
				UpdateHeading(coordinate);
			}
		}

		/// <summary>
		/// Yaw is used when present. Without it, heading is estimated from movement only if more
		/// than one second has passed since the last heading update and the coordinate has a
		/// position; the first such coordinate only becomes the start point.
		/// </summary>
		void UpdateHeading(IGeographicCoordinate coordinate)
		{
			var hasPosition = coordinate.Latitude != null && coordinate.Longitude != null;

			if (coordinate.Yaw != null)
			{
				_headingUpdater.TryUpdate(coordinate.Yaw.Value);
			}
			else if (_headingUpdater.TimeSinceLastUpdate > TimeSpan.FromSeconds(1.0d) && hasPosition)
			{
				// calculate the heading
				lock (_previousCoordinateLock)
				{
					if (_previousCoordinate != null)
					{
						double heading = EstimateHeadingFromPositions(coordinate);
						_headingUpdater.TryUpdate(heading);
					}
					_previousCoordinate = coordinate;
				}
				// The early return skips the store below, since the coordinate was already saved
				// under the lock.
				return;
			}

			// The coordinate is kept even when yaw was used, so a later estimate starts from a
			// recent point.
			if (hasPosition)
			{
				lock (_previousCoordinateLock)
					_previousCoordinate = coordinate;
			}
		}

		/// <summary>
		///   Attempt to calculate a new current position. If an update is throttled no position is updated.
		/// </summary>
		/// <param name="coordinate">Coordinate containing the position</param>
		/// <returns>True if a valid position was found and passed on for update, false otherwise.</returns>
		bool UpdatePosition(IGeographicCoordinate coordinate)
		{
			var positionUpdated = coordinate.Latitude != null && coordinate.Longitude != null;

			if (positionUpdated)
			{
				// Whether the view changes now is left to the updater's half-second period.
				_positionUpdater.TryUpdate(coordinate.Latitude.Value, coordinate.Longitude.Value);
			}
			return positionUpdated;
		}

		/// <summary>
		/// Caller must ensure both coordinates have latitude and longitude. The longitude
		/// difference is scaled by cos(latitude) to approximate east-west distance. Atan2(dLon,
		/// dLat) gives the heading in degrees clockwise from north: due north gives 0, due east 90.
		/// </summary>
		double EstimateHeadingFromPositions(IGeographicCoordinate coordinate)
		{
			// Example: previous (60, 10), current (60.001, 10.002); latDiff 0.001, lonDiff cos 60°
			// × 0.002 = 0.001, Atan2 gives 45°. The result lies from −180 to 180, so due west is
			// −90.
			var latDiff = coordinate.Latitude.Value - _previousCoordinate.Latitude.Value;
			var lonDiff = Math.Cos(_previousCoordinate.Latitude.Value * Math.PI / 180) * (coordinate.Longitude.Value - _previousCoordinate.Longitude.Value);
			return Math.Atan2(lonDiff, latDiff) * 180 / Math.PI;
		}

		/// <summary>
		///   Updates the map position
		/// </summary>
		/// <param name="latitude">Latitude in degrees (positive for north, negative for south)</param>
		/// <param name="longitude">Longitude in degrees (positive for east, negative for west)</param>
		void UpdatePosition(double latitude, double longitude)
		{
			// Same call as OnUpdatedPosition, using the lock flag from the button bar.
			View.SetCurrentPosition(latitude, longitude, _buttonBar.LockOnPositionChecked);
		}

		/// <summary>
		/// Returns the first position whose latitude and longitude degrees are both nonzero, or
		/// null when none is or no positions are passed; a point exactly on the equator or prime
		/// meridian counts as unfilled.
		/// </summary>
		static Position FindFilledPosition(params Position[] positions)
		{
		    foreach (var position in positions)
			{
				if (position.Latitude.Degrees != 0 && position.Longitude.Degrees != 0)
					return position;
			}
			return null;
		}
	}
}
