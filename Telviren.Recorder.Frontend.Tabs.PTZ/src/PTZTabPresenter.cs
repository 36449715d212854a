/*
 * Runs a PTZ control tab: it builds camera-control messages for pan/tilt, roll, zoom and focus,
 * pushes them to a catalog entry, and shows incoming PTZ commands from streams that carry PTZ
 * grabbers. Requests from the view pass through SendPosition, SendZoom or SendFocus into
 * SendMessage. SendMessage opens a connection for each message and, while Mode is CAPTURING, also
 * hands the message and its entry to a PTZCommandsCapturer built with this presenter. The catalog
 * dropdown is bound once at construction and again on every CatalogChanged event. Mode and the
 * offset type used for pan, tilt and roll are shared state, set through RequestMode or Mode and
 * through SetOffset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Commands;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.CameraControl;
using Telviren.SDK.Messages.Commands;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.PTZ
{
    internal class PTZTabPresenter : TabPresenter<PTZTab>
    {
        public enum PTZMode
        {
            LIVE,
            CAPTURING,
            PLAY
        }

        public delegate void PTZModeChangedEventHandler(object sender, PTZMode mode);

        public event PTZModeChangedEventHandler PTZModeChanged;

        private PTZMode _ptzMode;
        readonly PTZCommandsCapturer _capturer;
        public enum Zoom { IN, OUT };

        /// <summary>
        /// The setter raises PTZModeChanged on every assignment, even when the new value equals the
        /// old one.
        /// </summary>
        public PTZMode Mode
        {
            get { return _ptzMode; }
            set
            {
                _ptzMode = value;
                if (PTZModeChanged != null)
                    PTZModeChanged(this, _ptzMode);
            }
        }

        public ICatalogEntry OutgoingCatalogEntry
        {
            get;
            set;
        }

        public PTZTabPresenter(PTZTab view, IApplication application)
            :base(view, application)
        {
            // Pan, tilt and roll messages start as relative moves until SetOffset changes this;
            // zoom and focus messages never read it.
            _offsetType = OffsetTypes.RELATIVE;
            
            Application.StreamsManager.CatalogChanged += (s, a) => BindDropdown();
            Application.StreamsManager.CatalogEntryAdded += OnCatalogEntryAdded;
            _capturer = new PTZCommandsCapturer(this);

            // Binds the catalog that already exists, since CatalogChanged only fires on later
            // changes.
            BindDropdown();
        }

        private OffsetTypes _offsetType;

        /// <summary>
        /// Chains to the main constructor, so the catalog subscriptions and the capturer exist
        /// before DockedPresenter and _view are assigned.
        /// </summary>
        public PTZTabPresenter(PTZTab view, IApplication application, ITabPresenter dockedPresenter)
            :this(view, application)
        {
            DockedPresenter = dockedPresenter;
            _view = view;
        }

        private void BindDropdown()
        {
            View.BindDropdown(Application.StreamsManager.Catalog);
        }

        private PTZTab _view;

        private void OnCatalogEntryAdded(object sender, ICatalogEntryAddedEventArgs e)
        {
            // Only entries with at least one PTZ grabber are subscribed; the subscription is not
            // kept: the base presenter drops it when the tab is disposed.
            var ptzGrabbers = e.Entry.Grabbers.Where(x => StreamUtilities.IsPTZGrabber(x.GrabberType));
            if (ptzGrabbers.Any())
            {
                var streamSubscription = Application.StreamsManager.Subscribe(this, e.Entry);
                streamSubscription.MessageReceived += OnMessageReceived;
            }
        }

        private void OnMessageReceived(object sender, IMessageReceivedEventArgs e)
        {
            // A message may hold several commands. Only those implementing IPTZCommand reach the
            // view, each tagged with the message's SourceId, so a message with no PTZ commands
            // does nothing here.
            foreach (var ptzCommand in e.Message.Commands.OfType<IPTZCommand>())
            {
                _view.OnMessageReceived(e.Message.SourceId, ptzCommand);
            }
        }

        public void SendMessage(ICatalogEntry entry, IMessage message)
        {
            // A new connection is opened and disposed for each message. When Connect returns null
            // the push is skipped without error.
            using (var outgoingStreamSubscription = Application.StreamsManager.Connect(entry))
            {
                if (outgoingStreamSubscription != null)
                    outgoingStreamSubscription.Push(message);
            }

            // Capture happens after the push and whether or not a connection was obtained, so a
            // message is stored even if it was never sent.
            if (_ptzMode == PTZMode.CAPTURING)
                _capturer.Store(message, entry);
        }

        public void SendMessage(IMessage message)
        {
            // Uses whatever OutgoingCatalogEntry holds at call time; as an auto-property it is
            // null until something assigns it.
            SendMessage(OutgoingCatalogEntry, message);
        }

        public void RequestMode(PTZMode mode)
        {
            // Assigns through the Mode property rather than the field, so PTZModeChanged fires.
            this.Mode = mode;
        }

        /// <summary>
        /// Drops the streams, then ends a replay with the tab: the capturer's player thread would
        /// keep the process alive.
        /// </summary>
        public override void Close()
        {
            base.Close();
            _capturer.Dispose();
        }

        internal void SendPosition(ICatalogEntry entry, double relativeX, double relativeY)
        {
            // relativeX becomes yaw and relativeY becomes pitch in a single message, both using
            // the current _offsetType. For example, (0.1, -0.2) under RELATIVE gives a yaw of 0.1
            // and a pitch of -0.2 in normalized units.
            SendMessage(entry, ConstructMessage(relativeX, relativeY, _offsetType));
        }

        internal void SendPosition(ICatalogEntry entry, double roll)
        {
            SendMessage(entry, ConstructMessage(roll, _offsetType));
        }

        internal void SendZoom(ICatalogEntry entry, double normalized)
        {
            // Zooms by a normalized quantity and is always relative, unlike the Zoom-enum
            // overload, which uses an absolute offset and no quantity.
            CameraLens zoom = new CameraLens()
            {
                LensAction = LensActions.ZOOM,
                Offset = OffsetTypes.RELATIVE,
                Units = Units.Normalized,
                Quantity = normalized,
            };

            CameraControl cameraControl = new CameraControl(new List<ILens>() { zoom });
            Message message = new Message("Frontend");
            message.Commands.Add(new PTZCommand(cameraControl));

            SendMessage(entry, message);
        }

        internal void SendFocus(ICatalogEntry entry, double normalized)
        {
            // Built the same way as the normalized zoom, but with FOCUS as the lens action.
            CameraLens focus = new CameraLens()
            {
                LensAction = LensActions.FOCUS,
                Offset = OffsetTypes.RELATIVE,
                Units = Units.Normalized,
                Quantity = normalized,
            };

            CameraControl cameraControl = new CameraControl(new List<ILens>() { focus });
            Message message = new Message("Frontend");
            message.Commands.Add(new PTZCommand(cameraControl));

            SendMessage(entry, message);
        }

        internal void SendZoom(ICatalogEntry entry, Zoom zoom)
        {
            SendMessage(entry, ConstructMessage(zoom));
        }

        private static IMessage ConstructMessage(Zoom zoom)
        {

                // Zoom.IN maps to ZOOM_TELE and anything else to ZOOM_WIDE. Quantity is not set,
                // so it keeps whatever default CameraLens gives it.
                var cameraLens = new CameraLens()
                {
                    LensAction = zoom == Zoom.IN ? LensActions.ZOOM_TELE : LensActions.ZOOM_WIDE,
                    Offset = OffsetTypes.ABSOLUTE,
                    Units = Units.Normalized,
                };

                var cameraControl = new CameraControl(new List<ILens>() { cameraLens });
                var message = new Message("Frontend")
                {

                    Commands = { new PTZCommand(cameraControl) }
                };

                return message;
        }

        private static IMessage ConstructMessage(double relativeX, double relativeY, OffsetTypes offset)
        {
                var panOrientation = new CameraOrientation();
                panOrientation.Offset = offset;
                panOrientation.Orientation = OrientationActions.YAW;
                panOrientation.Quantity = relativeX;
                panOrientation.Units = Units.Normalized;

                var tiltOrientation = new CameraOrientation();
                tiltOrientation.Offset = offset;
                tiltOrientation.Orientation = OrientationActions.PITCH;
                tiltOrientation.Quantity = relativeY;
                tiltOrientation.Units = Units.Normalized;

                // Both orientations go into one CameraControl, so pan and tilt travel together in
                // one PTZ command rather than as two messages.
                var cameraControl = new CameraControl(new List<IOrientation>() { panOrientation, tiltOrientation});
                var message = new Message("Frontend")
                {

                    Commands = { new PTZCommand(cameraControl) }
                };

                return message;
        }

        private static IMessage ConstructMessage(double relativeRoll, OffsetTypes offset)
        {
            // Roll uses the same offset type as pan and tilt, so SetOffset switches all three
            // together.
            var rollOrientation = new CameraOrientation();
            rollOrientation.Offset = offset;
            rollOrientation.Orientation = OrientationActions.ROLL;
            rollOrientation.Quantity = relativeRoll;
            rollOrientation.Units = Units.Normalized;

            var cameraControl = new CameraControl(new List<IOrientation>() {rollOrientation});
            var message = new Message("Frontend")
            {

                Commands = {new PTZCommand(cameraControl)}
            };

            return message;
        }



		/// <summary>
		/// Only affects messages built after the call; messages already sent or stored by the
		/// capturer keep the offset they were built with.
		/// </summary>
		public void SetOffset(OffsetTypes offset)
		{
			this._offsetType = offset;
		}
	}
}
