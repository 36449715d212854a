/*
 * Sends commands to a recorder server and turns its replies and broadcasts into .NET events.
 * Commands go over a request/reply client on the given port, and broadcasts arrive on a
 * publish/subscribe client on the next port. Each public Async method builds a protobuf
 * MessageBase with MessageBuilder, stores a RequestEntry keyed by the request id in a shared
 * pending list, and sends the bytes. When a reply arrives, ProcessReply decodes it, HandleMessage
 * takes the matching entry out of the list, and the entry's callback raises the public Completed
 * event with the caller's userState. Broadcast messages go through OnEventMessageReceived and
 * HandleEvent instead. A 3-second ping and every decoded reply keep IsConnected current, which in
 * turn raises Connected and Disconnected and starts or stops the ping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using Telviren.Recorder.ControlMessages;
using Telviren.Recorder.ControlMessages.Events;
using Telviren.SDK.Recorder.Data;
using Telviren.SDK.Recorder.Data.Pipeline;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Networking.EventArgs;
using ProtoBuf;
using Telviren.SDK.Recorder.Interfaces.Enumerations;
using Property = Telviren.Recorder.ControlMessages.Property;
 
namespace Telviren.SDK.Recorder.Networking
{
    /// <summary>
    /// Completed events run on whichever thread calls ProcessReply. Any exception a subscriber
    /// throws is caught and dropped there, so it never reaches the command client.
    /// </summary>
    public class RecorderClient : IRecorderClient, IDisposable
    {
        /// <summary>
        /// Guards the check and set of _isDisposed, so two Dispose calls at the same time dispose
        /// the clients only once.
        /// </summary>
        private object _isDisposedLock = new object();
        private MessageBuilder _builder = new MessageBuilder();
        /// <summary>
        /// The list is shared between threads: the ping timer adds entries from a thread-pool
        /// thread, while replies remove them on the thread that delivers them.
        /// </summary>
        private object _pendingRequestsLock = new object();
        /// <summary>
        /// Requests still waiting for a reply, oldest first. A lookup scans the list for a
        /// MessageId. An entry whose reply never comes stays here until StoreRequestEntry trims it.
        /// </summary>
        private List<RequestEntry> _pendingRequests = new List<RequestEntry>();
        /// <summary>
        /// Makes the compare-and-set in the IsConnected setter atomic, so each change of state
        /// raises Connected or Disconnected exactly once, even when replies and aborts race.
        /// </summary>
        private object _connectedLock = new object();
        /// <summary>
        /// The interval is in milliseconds. The timer runs only while IsConnected is true, because
        /// its setter starts and stops it.
        /// </summary>
        private System.Timers.Timer _pingTimer = new System.Timers.Timer(3000); // every 3 seconds
        /// <summary>
        /// The constructor replaces this value by setting Warning through the property, so the log
        /// subscriptions follow it.
        /// </summary>
        private LogVerbosity _logVerbosity= LogVerbosity.Error;

        /// <summary>
        /// A soft cap. StoreRequestEntry trims down to this count before it adds an entry, so the
        /// list never holds more than 1001 entries.
        /// </summary>
        private const int MaxPendingRequestsListSize = 1000;

        #region IRecorderClient Members

        /// <summary>
        /// Raised inside the IsConnected setter while _connectedLock is held, before the ping timer
        /// stops, so handlers run under that lock.
        /// </summary>
        public event EventHandler Disconnected;
        /// <summary>
        /// Raised under _connectedLock before the ping timer starts. It fires on the thread that
        /// delivered the first reply after a disconnected state.
        /// </summary>
        public event EventHandler Connected;
        public event EventHandler AutoCalibrateCompleted;
        public event GenericEventHandler<ISendPipelineToRecorderCompletedEventArgs> SendPipelineToRecorderCompleted;
        public event GenericEventHandler<IGetPipelineStateCompletedEventArgs> GetPipelineStateCompleted;
        public event GenericEventHandler<IListGrabberPluginsCompletedEventArgs> ListGrabberPluginsCompleted;
        public event GenericEventHandler<IListPipelineComponentsCompletedEventArgs> ListPipelineComponentPluginsCompleted;
        public event GenericEventHandler<IGetCatalogCompletedEventArgs> GetCatalogCompleted;
        public event GenericEventHandler<IAsyncCompletedEventArgs> StartCompleted;
        public event GenericEventHandler<IAsyncCompletedEventArgs> StopCompleted;
        public event GenericEventHandler<IListGrabberInstancesCompletedEventArgs> ListGrabberInstancesCompleted;
        public event GenericEventHandler<IListComponentInstancesCompletedEventArgs> ListComponentInstancesCompleted;
        public event GenericEventHandler<IGetComponentPropertyValuesCompletedEventArgs> GetComponentPropertyValuesCompleted;
        public event GenericEventHandler<IGetGrabberPropertyValuesCompletedEventArgs> GetGrabberPropertyValuesCompleted;
        public event GenericEventHandler<ISetComponentPropertyValueCompletedEventArgs> SetComponentPropertyValueCompleted;
        public event GenericEventHandler<ISetGrabberPropertyValueCompletedEventArgs> SetGrabberPropertyValueCompleted;
        public event GenericEventHandler<IStartRecordingCompletedEventArgs> StartRecordingCompleted;
        public event GenericEventHandler<IStopRecordingCompletedEventArgs> StopRecordingCompleted;
        public event GenericEventHandler<IPauseRecordingCompletedEventArgs> PauseRecordingCompleted;
        public event GenericEventHandler<IListDirectoryContentsCompletedEventArgs> ListDirectoryContentsCompleted;
        public event GenericEventHandler<ICreateDirectoryCompletedEventArgs> CreateDirectoryCompleted;
        public event GenericEventHandler<IGetRecordingNameCompletedEventArgs> GetRecordingNameCompleted;
        public event GenericEventHandler<ISetRecordingNameCompletedEventArgs> SetRecordingNameCompleted;
        public event GenericEventHandler<IDeletePathCompletedEventArgs> DeletePathCompleted;
        public event GenericEventHandler<IRenamePathCompletedEventArgs> RenamePathCompleted;
        public event GenericEventHandler<IDiscoverDevicesCompletedEventArgs> DiscoverDevicesCompleted;
        /// <summary>
        /// GetSuggestedValues also subscribes here for a short time. Other subscribers can
        /// therefore see completions whose UserState is a wait handle they never passed.
        /// </summary>
        public event EventHandler<GetPropertyValueSuggestionsCompletedEventArgs> GetPropertyValueSuggestionsCompleted;
        public event EventHandler<GetPipelineCompletedEventArgs> GetPipelineCompleted;
        public event EventHandler<GetConnectionStatisticsCompletedEventArgs> GetConnectionStatisticsCompleted;
        public event EventHandler<ToggleDayNightCompletedEventArgs> ToggleDayNightCompleted;
        /// <summary>
        /// Fed only by the publish/subscribe channel, never by a request, so it carries no
        /// userState.
        /// </summary>
        public event GenericEventHandler<INewPipelineStateEventArgs> NewPipelineState;
        public event GenericEventHandler<IDiscoveredDevicesEventArgs> DiscoveredDevices;
        /// <summary>
        /// Only carries the log levels that AdjustLogSubscriptions currently subscribes to, as
        /// chosen by LogVerbosity.
        /// </summary>
        public event EventHandler<BackendLogMessageReceivedEventArgs> BackendLogMessageReceived;
        
        public bool IsConnected
        {
            get
            {
                // Read without the lock; the setter below is the only writer.
                return _connected;
            }
            private set
            {
                lock (_connectedLock)
                {
                    // Only a real change raises an event or touches the timer. The true that every
                    // reply sets therefore does nothing while the client is already connected.
                    if (_connected != value)
                    {
                        _connected = value;
                        if (value)
                        {
                            // The event fires before the timer starts, so handlers see the
                            // connected state before any timed ping is sent.
                            OnConnected(this, System.EventArgs.Empty);
                            _pingTimer.Start();
                        }
                        else
                        {
                            OnDisconnected(this, System.EventArgs.Empty);
                            _pingTimer.Stop();
                        }
                    }
                }
            }
        }

        #endregion

        public LogVerbosity LogVerbosity
        {
            get { return _logVerbosity; }
            set
            {
                // The setter always reruns AdjustLogSubscriptions, even when the value has not
                // changed.
                _logVerbosity = value;
                AdjustLogSubscriptions();
            }
        }

        /// <summary>
        /// Set only by the GetRecordingName and SetRecordingName completions. It changes only while
        /// those events have subscribers, and only to a non-empty name.
        /// </summary>
        public string RecordingName { get; private set; }

        public RecorderClient()
        {
            // Both channel clients are created once here. Their handlers are wired once and stay
            // attached when ConnectCommandClient reconnects the same instance.
            _eventClient = new ZeroMQPubSubClient();
            _pirateClient = new NetMQRequestReplyClient();
            _eventClient.MessageReceived += OnEventMessageReceived;
            _pirateClient.MessageReceived += OnMessageReceived;
            // Leads to HandleCommandClientConnectionLoss, which marks the client disconnected and
            // reconnects right away.
            _pirateClient.Aborted += OnCommandClientAborted; // ZMQ connection is broken
            _pingTimer.Elapsed += OnPingTimerElapsed;
            // Assigned through the property so that AdjustLogSubscriptions runs for the default
            // level.
            LogVerbosity = LogVerbosity.Warning;
        }

        #region Connection handling

        /// <summary>
        /// Kept so that a reconnect after a connection loss can reach the same server without the
        /// caller.
        /// </summary>
        private string _host;
        /// <summary>
        /// The command port; the event channel always uses _port + 1.
        /// </summary>
        private int _port;
        private NetMQRequestReplyClient _pirateClient;
        private ZeroMQPubSubClient _eventClient;
        /// <summary>
        /// Backing field of IsConnected, written only inside its setter's lock.
        /// </summary>
        private bool _connected;

        // Use as default
        public void Connect(string host, int port)
        {
            // Forwards with retry set to true.
            Connect(host, port, true);
        }

        public void Connect(string host, int port, bool retry)
        {
            // Host and port are stored before either channel connects, because both helpers and
            // any later reconnect read them from these fields.
            _host = host;
            _port = port;

            // The command channel goes first because it also sends the first ping, and the reply
            // to that ping is what sets IsConnected to true.
            ConnectCommandClient();
            ConnectEventClient();
        }

        private void ConnectEventClient()
        {
            _eventClient.Connect(string.Format(CultureInfo.InvariantCulture, "tcp://{0}:{1}", Resolve(_host), _port + 1));
            // The main topic is subscribed whatever LogVerbosity is; only the log- topics change
            // with the level.
            _eventClient.Subscribe("main");
            // This must come after Connect and before the receive. Subscriptions made earlier on a
            // fresh connection are reapplied here.
            AdjustLogSubscriptions();
            _eventClient.Receive();
        }

        /// <summary>
        /// Topic names are log- followed by the lowercase enum name. Both loops walk integer
        /// values, so every integer from 0 up to Fatal is cast to LogVerbosity. For example, if
        /// LogVerbosity were 2, the topics for 0 and 1 are unsubscribed and 2 through Fatal are
        /// subscribed. Lowering the level later therefore subscribes the lower topics again, and
        /// raising it drops them.
        /// </summary>
        private void AdjustLogSubscriptions()
        {
            // Unsubscribe from lower levels
            for (var level = 0; level < (int) LogVerbosity; level++)
            {
                var verbosity = (LogVerbosity) level;
                _eventClient.Unsubscribe("log-"+verbosity.ToString().ToLowerInvariant());
            }

            // Subscribe to higher levels
            for (var level = (int) LogVerbosity; level <= (int) LogVerbosity.Fatal; level++)
            {
                var verbosity = (LogVerbosity) level;
                _eventClient.Subscribe("log-"+verbosity.ToString().ToLowerInvariant());
            }
        }

        /// <summary>
        /// Returns the first IPv4 address that DNS reports. When DNS has none, or the lookup
        /// throws, the name is returned unchanged and used as given.
        /// </summary>
        private string Resolve(string hostName)
        {
            // Search for an IPv4 address
            try
            {
                IPHostEntry host = Dns.GetHostEntry(hostName);
                // IPv6 entries are skipped even when DNS lists them first.
                var address = host.AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
                if (address != null)
                {
                    return address.ToString();
                }
            }
            catch (Exception)
            {
            }
            return hostName;
        }

        /// <summary>
        /// Called from Connect and again after a connection loss. The ping sent at once is what
        /// brings IsConnected back to true, because the ping timer is not running while the client
        /// is disconnected.
        /// </summary>
        private void ConnectCommandClient()
        {
            _pirateClient.Connect(string.Format(CultureInfo.InvariantCulture, "tcp://{0}:{1}", Resolve(_host), _port));
            SendPingMessage();
        }

        /// <summary>
        /// Idempotent under _isDisposedLock. The timer is disposed first, so it stops scheduling
        /// pings before the command client it sends through is disposed.
        /// </summary>
        public void Dispose()
        {
            lock (_isDisposedLock)
            {
                if (_isDisposed)
                {
                    return;
                }

                _pingTimer.Dispose();
                _eventClient.Dispose();
                _pirateClient.Dispose();

                _isDisposed = true;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Each tick adds one pending entry, which is removed when
        /// the reply to that ping comes back.
        /// </summary>
        private void OnPingTimerElapsed(object sender, ElapsedEventArgs e)
        {
            SendPingMessage();
        }

        #endregion

        #region Message handling

        /// <summary>
        /// Only Dispose reads or writes this, always under _isDisposedLock.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Replies the command client raises as events take the same path as replies passed to the
        /// callback in SendMessage. The first match removes the pending entry, so a reply handled
        /// twice runs its callback only once.
        /// </summary>
        private void OnMessageReceived(object sender, NetMQRequestReplyClient.MessageReceivedEventArgs e)
        {
            ProcessReply(e.Message);
        }

        /// <summary>
        /// Unlike ProcessReply, this method does not catch a decode failure, so the exception goes
        /// back to the event client. One broadcast may carry several events, which are handled in
        /// list order.
        /// </summary>
        private void OnEventMessageReceived(byte[] reply)
        {
            using (var stream = new MemoryStream(reply))
            {
                var message = ProtoBuf.Serializer.Deserialize<MessageBase>(stream);
                if (message.Events != null)
                {
                    foreach (var messageEvent in message.Events)
                    {
                        HandleEvent(messageEvent);
                    }
                }
            }
        }

        private void OnConnected(object sender, System.EventArgs e)
        {
            // A local copy, so a handler removed on another thread cannot set the field to null
            // between the check and the call.
            var handler = Connected;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        private void OnDisconnected(object sender, System.EventArgs e)
        {
            // The same local-copy pattern as OnConnected.
            var handler = Disconnected;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Raised by the command client when its connection breaks.
        /// </summary>
        private void OnCommandClientAborted(object sender, System.EventArgs e)
        {
            HandleCommandClientConnectionLoss();
        }

        /// <summary>
        /// Order matters here. Setting IsConnected to false raises Disconnected and stops the ping
        /// timer. ConnectCommandClient then reconnects and sends a single ping, whose reply
        /// restores the connected state and restarts the timer. A SHUTTING_DOWN broadcast takes
        /// this same path.
        /// </summary>
        private void HandleCommandClientConnectionLoss()
        {
            // connection to server lost
            IsConnected = false;

            // Reconnect
            ConnectCommandClient();
        }

        private void HandleMessage(MessageBase message)
        {
            // Any reply that decodes counts as proof of a live connection, even one whose entry
            // was already trimmed or answered.
            IsConnected = true;

            // A message without a Response has nothing to match, so processing stops here.
            if (message.Response != null)
            {
                // ResponseTo echoes the Request.Id that GenerateMessage assigned. Retrieving the
                // entry also removes it, so a later reply with the same id finds nothing.
                var request = RetrieveRequestEntry(message.Response.ResponseTo);
                if (request != null)
                {
                    HandleRequestCompletion(request, message);
                }
            }
        }

        /// <summary>
        /// Event types not listed here are ignored. The device and log cases skip a missing
        /// payload, but NEW_PIPELINE_STATE reads its payload without a null check.
        /// </summary>
        private void HandleEvent(EventBase eventMessage)
        {
            switch (eventMessage.Type)
            {
                case EventType.NEW_PIPELINE_STATE:
                    if (NewPipelineState != null)
                    {
                        // The wire integers are cast straight to PipelineState and RecordingState,
                        // so the numbering must be the same on both sides.
                        NewPipelineState(this, new NewPipelineStateEventArgs((PipelineState) eventMessage.NewPipelineStateEvent.State,
                                                            (RecordingState) eventMessage.NewPipelineStateEvent.RecordingState));
                    }
                    break;
                case EventType.SHUTTING_DOWN:
                    // A server that announces shutdown is treated like a broken command
                    // connection: Disconnected fires and reconnecting starts at once.
                    HandleCommandClientConnectionLoss();
                    break;
                case EventType.DISCOVERED_DEVICE:
                    if (DiscoveredDevices != null && eventMessage.DiscoveredDeviceEvent != null)
                    {
                        DiscoveredDevices(this, new DiscoveredDevicesEventArgs(eventMessage.DiscoveredDeviceEvent));
                    }
                    break;
                case EventType.LOG_MESSAGE:
                    RaiseBackendLogMessageReceived(eventMessage);
                    break;
            }
        }

        /// <summary>
        /// Raised only when the event carries a LogMessageEvent, and only the message text is
        /// passed on to subscribers.
        /// </summary>
        private void RaiseBackendLogMessageReceived(EventBase eventMessage)
        {
            var handler = BackendLogMessageReceived;
            if (handler != null && eventMessage.LogMessageEvent != null)
            {
                handler(this, new BackendLogMessageReceivedEventArgs(eventMessage.LogMessageEvent.Message));
            }
        }

        #endregion

        #region Pending Requests Authority

        /// <summary>
        /// Trimming runs before the add, and only when Count is already above the cap. At 1001
        /// entries, the oldest one is removed and the new entry brings the count back to 1001. At
        /// 1000 entries nothing is removed, and the add makes 1001. A dropped entry's callback
        /// never runs, so its Completed event never fires.
        /// </summary>
        private void StoreRequestEntry(RequestEntry request)
        {
            lock (_pendingRequestsLock)
            {
                if (_pendingRequests.Count > RecorderClient.MaxPendingRequestsListSize)
                {
                    _pendingRequests.RemoveRange(0, _pendingRequests.Count - RecorderClient.MaxPendingRequestsListSize);
                }

                _pendingRequests.Add(request);
            }
        }

        /// <summary>
        /// A linear search; if two entries share an id, the oldest one wins. Returns null for an id
        /// that is unknown, already answered, or trimmed away.
        /// </summary>
        private RequestEntry RetrieveRequestEntry(int id)
        {
            lock (_pendingRequestsLock)
            {
                var result = _pendingRequests.FirstOrDefault(x => x.MessageId == id);
                if (result != null)
                {
                    _pendingRequests.Remove(result);
                }
                return result;
            }
        }

        /// <summary>
        /// Links a sent request id to the callback that turns its reply into a public event, and
        /// carries the caller's userState through to that event.
        /// </summary>
        private class RequestEntry
        {
            public int MessageId {get; set;}
            public object UserState { get; set; }

            /// <summary>
            /// Receives this entry and the whole decoded reply. Every request built in this class
            /// passes a method group here, so the callback is never null.
            /// </summary>
            public Action<RequestEntry, MessageBase> Callback { get; set; }

            public RequestEntry(int id, object userState, Action<RequestEntry, MessageBase> callback)
            {
                MessageId = id;
                UserState = userState;
                Callback = callback;
            }
        }

        #endregion
        
        #region Sending and processing

        /// <summary>
        /// Serializes the whole MessageBase with protobuf-net, without a length prefix. These are
        /// the exact bytes sent on the command channel.
        /// </summary>
        private byte[] SerializeToByteArray(MessageBase message)
        {
            using (var stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, message);
                return stream.ToArray();
            }
        }

        private void SendMessage(MessageBase message, RequestEntry request)
        {
            // Every request in this class goes through this overload, so all of them use a
            // 5-second timeout.
            SendMessage(message, request, TimeSpan.FromSeconds(5));
        }

        private void SendMessage(MessageBase message, RequestEntry request, TimeSpan timeout)
        {
            // The entry is stored before sending, so it is already in the list even if the reply
            // is processed before SendRequestAndReceiveReply returns.
            StoreRequestEntry(request);
            var dataToWrite = SerializeToByteArray(message);
            // ProcessReply is the reply callback; what happens after the timeout is up to the
            // command client.
            _pirateClient.SendRequestAndReceiveReply(dataToWrite, ProcessReply, timeout, message);
        }

        /// <summary>
        /// The catch covers decoding, HandleMessage, each callback and every subscriber they reach.
        /// A malformed reply, or a reply missing a field a callback reads, ends without any event.
        /// An exception thrown by a subscriber stops here.
        /// </summary>
        private void ProcessReply(byte[] reply)
        {
            using (var stream = new MemoryStream(reply))
            {
                try
                {
                    var message = ProtoBuf.Serializer.Deserialize<MessageBase>(stream);
                    HandleMessage(message);
                }
                catch (Exception)
                {
                }
            }
        }

        private void HandleRequestCompletion(RequestEntry entry, MessageBase message)
        {
            // A null callback is skipped without notice.
            if (entry.Callback != null)
            {
                entry.Callback(entry, message);
            }
        }

        #endregion

        #region Ping

        private void SendPingMessage()
        {
            var message = _builder.GenerateMessage(MessageType.PING, (RequestBase x) => x.PingRequest);
            // The creation time is stored as userState; OnPingCompleted reads nothing from the
            // entry or the reply.
            var entry = new RequestEntry(message.Request.Id, DateTime.Now, OnPingCompleted);
            SendMessage(message, entry);   
        }

        private void OnPingCompleted(RequestEntry entry, MessageBase message)
        {
            // HandleMessage has already set this for the same reply, and the setter does nothing
            // when the value is unchanged.
            IsConnected = true;
        }
        #endregion

        #region Control

        public void GetPipelineStateAsync()
        {
            GetPipelineStateAsync(null);
        }

        /// <summary>
        /// The pattern shared by every public request. GenerateMessage creates the message, assigns
        /// its id and picks the RequestBase field for the payload. The entry links that id to the
        /// completion method, and SendMessage stores the entry and sends the bytes. The method
        /// returns at once, and the result arrives only through the matching event.
        /// </summary>
        public void GetPipelineStateAsync(object userState)
        {
            var message = _builder.GenerateMessage(MessageType.GET_RUNNING_STATE, (RequestBase x) => x.GetRunningStateRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnGetPipelineStateCompleted);
            SendMessage(message, entry);
        }

        #endregion

        #region Configure

        public void ListGrabberPluginsAsync()
        {
            ListGrabberPluginsAsync(null);
        }

        public void ListGrabberPluginsAsync(object userState)
        {
            // The reply reaches ListGrabberPluginsCompleted through OnListGrabberPluginsCompleted.
            var message = _builder.GenerateMessage(MessageType.LIST_GRABBER_PLUGINS, (RequestBase x) => x.ListGrabberPluginsRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnListGrabberPluginsCompleted);
            SendMessage(message, entry);
        }

        public void ListPipelineComponentPluginsAsync()
        {
            ListPipelineComponentPluginsAsync(null);
        }

        public void ListPipelineComponentPluginsAsync(object userState)
        {
            // The reply reaches ListPipelineComponentPluginsCompleted as lazily built plugin
            // objects.
            var message = _builder.GenerateMessage(MessageType.LIST_PIPELINE_COMPONENTS, (RequestBase x) => x.ListPipelineComponentsRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnListPipelineComponentPluginsCompleted);
            SendMessage(message, entry);
        }

        public void CreateDirectoryAsync(string path)
        {
            CreateDirectoryAsync(path, null);
        }

        public void CreateDirectoryAsync(string path, object userState)
        {
            // The path is sent as given. The whole server Response is handed to
            // CreateDirectoryCompleted together with userState.
            var data = new CreateDirectoryRequestMessage
                           {
                               Path = path
                           };
            var message = _builder.GenerateMessage(MessageType.CREATE_DIRECTORY, (RequestBase x) => x.CreateDirectoryRequest, data);
            var entry = new RequestEntry(message.Request.Id, userState, OnCreateDirectoryCompleted);
            SendMessage(message, entry);
        }

        public void ListDirectoryContentsAsync(string path)
        {
            ListDirectoryContentsAsync(path, null);
        }

        public void ListDirectoryContentsAsync(string path, object userState)
        {
            // The path is sent as given; the listing comes back through
            // ListDirectoryContentsCompleted.
            var data = new ListDirectoryContentsRequestMessage
                {
                    Path = path
                };
            var message = _builder.GenerateMessage(MessageType.LIST_DIRECTORY_CONTENTS, (RequestBase x) => x.ListDirectoryContentsRequest, data);
            var entry = new RequestEntry(message.Request.Id, userState, OnListDirectoryContentsCompleted);
            SendMessage(message, entry);
        }
        #endregion

        #region Calls

        public void ListComponentInstancesAsync()
        {
            ListComponentInstancesAsync(null);
        }

        public void ListComponentInstancesAsync(object userState)
        {
            // The reply is passed on as the whole Response, with no check on which response field
            // it fills.
            var message = _builder.GenerateMessage(MessageType.LIST_COMPONENT_INSTANCES, (RequestBase x) => x.ListComponentInstancesRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnListComponentInstancesCompleted);
            SendMessage(message, entry);
        }

        public void ListGrabberInstancesAsync()
        {
            ListGrabberInstancesAsync(null);
        }

        public void ListGrabberInstancesAsync(object userState)
        {
            // The reply is raised only when it carries ListGrabberInstancesResponse.
            var message = _builder.GenerateMessage(MessageType.LIST_GRABBER_INSTANCES, (RequestBase x) => x.ListGrabberInstancesRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnListGrabberInstancesCompleted);
            SendMessage(message, entry);
        }

        #endregion

        #region Callbacks

        private void OnListComponentInstancesCompleted(RequestEntry entry, MessageBase message)
        {
            if (ListComponentInstancesCompleted != null)
            {
                // The payload is not null-checked; the event args are built from the whole
                // Response.
                ListComponentInstancesCompleted(this, new ListComponentInstancesCompletedEventArgs(message.Response, entry.UserState));
            }
        }

        /// <summary>
        /// Raised only when a subscriber exists and the reply has a ListGrabberInstancesResponse.
        /// The list is built eagerly and handed out read-only, so subscribers cannot change it.
        /// </summary>
        private void OnListGrabberInstancesCompleted(RequestEntry entry, MessageBase message)
        {
            var handler = ListGrabberInstancesCompleted;
            if (handler != null && message.Response.ListGrabberInstancesResponse != null)
            {
                // Each instance keeps only its name and plugin name.
                var instances =
                    (from x in message.Response.ListGrabberInstancesResponse.Instances
                     select new EventArgs.GrabberInstance(x.Name, x.PluginName)).ToList();

                handler(this, new ListGrabberInstancesCompletedEventArgs(instances.AsReadOnly(), entry.UserState));
            }
        }

        #endregion

        public void GetCatalogAsync()
        {
            GetCatalogAsync(null);
        }

        public void GetCatalogAsync(object userState)
        {
            // The result is turned into CatalogEntry objects in OnGetCatalogCompleted.
            var message = _builder.GenerateMessage(MessageType.GET_OUTPUT_CATALOG, (RequestBase x) => x.GetOutputCatalogRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnGetCatalogCompleted);
            SendMessage(message, entry);
        }

        public void GetComponentPropertyValuesAsync(string componentName)
        {
            GetComponentPropertyValuesAsync(componentName, null);
        }

        public void GetComponentPropertyValuesAsync(string componentName, object userState)
        {
            // The component name is the only payload. The values come back whole in
            // GetComponentPropertyValuesCompleted.
            var message = _builder.GenerateMessage(MessageType.GET_COMPONENT_PROPERTY_VALUES,
                (RequestBase x) => x.GetComponentPropertyValuesRequest,
                new GetComponentPropertyValuesRequestMessage
                    {
                        ComponentName = componentName
                    });
            var entry = new RequestEntry(message.Request.Id, userState, OnGetComponentPropertyValuesCompleted);
            SendMessage(message, entry);
        }

        public void GetGrabberPropertyValuesAsync(string grabberName)
        {
            GetGrabberPropertyValuesAsync(grabberName, null);
        }

        public void GetGrabberPropertyValuesAsync(string grabberName, object userState)
        {
            // The same request shape as for components, but keyed by grabber name.
            var message = _builder.GenerateMessage(MessageType.GET_GRABBER_PROPERTY_VALUES,
                (RequestBase x) => x.GetGrabberPropertyValuesRequest,
                new GetGrabberPropertyValuesRequestMessage
                    {
                        GrabberName = grabberName
                    });
            var entry = new RequestEntry(message.Request.Id, userState, OnGetGrabberPropertyValuesCompleted);
            SendMessage(message, entry);
        }

        public void StartRecordingAsync()
        {
            StartRecordingAsync(null);
        }

        public void StartRecordingAsync(object userState)
        {
            // The completion event carries only userState, whatever the reply contains.
            var message = _builder.GenerateMessage(MessageType.START_RECORDING, (RequestBase x) => x.StartRecordingRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnStartRecordingCompleted);
            SendMessage(message, entry);
        }

        public void StopRecordingAsync()
        {
            StopRecordingAsync(null);
        }

        public void StopRecordingAsync(object userState)
        {
            // The completion event carries only userState.
            var message = _builder.GenerateMessage(MessageType.STOP_RECORDING, (RequestBase x) => x.StopRecordingRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnStopRecordingCompleted);
            SendMessage(message, entry);
        }

        public void PauseRecordingAsync()
        {
            PauseRecordingAsync(null);
        }

        public void PauseRecordingAsync(object userState)
        {
            // The completion event carries only userState.
            var message = _builder.GenerateMessage(MessageType.PAUSE_RECORDING, (RequestBase x) => x.PauseRecordingRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnPauseRecordingCompleted);
            SendMessage(message, entry);
        }

        public void GetRecordingNameAsync()
        {
            GetRecordingNameAsync(null);
        }

        public void GetRecordingNameAsync(object userState)
        {
            // The completion also updates RecordingName when a subscriber is attached.
            var message = _builder.GenerateMessage(MessageType.GET_RECORDING_NAME, (RequestBase x) => x.GetRecordingNameRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnGetRecordingNameCompleted);
            SendMessage(message, entry);
        }

        public void SetRecordingNameAsync(string recordingName)
        {
            SetRecordingNameAsync(recordingName, null);
        }

        public void SetRecordingNameAsync(string recordingName, object userState)
        {
            // The completion updates RecordingName from the name the server reports back, not from
            // the name sent here.
            var data = new SetRecordingNameRequestMessage()
                       {
                           RecordingName = recordingName
                       };
            var message = _builder.GenerateMessage(MessageType.SET_RECORDING_NAME, (RequestBase x) => x.SetRecordingNameRequest, data);
            var entry = new RequestEntry(message.Request.Id, userState, OnSetRecordingNameCompleted);
            SendMessage(message, entry);
        }

        public void SetGrabberPropertyValueAsync(string grabberName, string propertyName, object value)
        {
            SetGrabberPropertyValueAsync(grabberName, propertyName, value, null);
        }

        public void SetGrabberPropertyValueAsync(string grabberName, string propertyName, object value, object userState)
        {
            // The property is sent by key; its Values list is filled from the value just below.
            var data = new SetGrabberPropertyValueRequestMessage
                           {
                               GrabberName = grabberName,
                               Property = new Property
                                              {
                                                  Key = propertyName,
                                              }
                           };
            // PropertyValueSerializer turns the value into wire values, which are appended to the
            // Values list that came with the new Property.
            data.Property.Values.AddRange(PropertyValueSerializer.Serialize(value));
            var message = _builder.GenerateMessage(MessageType.SET_GRABBER_PROPERTY_VALUE, (RequestBase x) => x.SetGrabberPropertyValueRequest, data);
            var entry = new RequestEntry(message.Request.Id, userState, OnSetGrabberPropertyValueCompleted);
            SendMessage(message, entry);
        }

        public void SetComponentPropertyValueAsync(string componentName, string propertyName, object value)
        {
            SetComponentPropertyValueAsync(componentName, propertyName, value, null);
        }

        public void SetComponentPropertyValueAsync(string componentName, string propertyName, object value, object userState)
        {
            // The same shape as SetGrabberPropertyValueAsync, but keyed by component name.
            var data = new SetComponentPropertyValueRequestMessage
                           {
                               ComponentName = componentName,
                               Property = new Property
                                              {
                                                  Key = propertyName,
                               }
                           };
            // The value goes through the same serializer as grabber properties.
            data.Property.Values.AddRange(PropertyValueSerializer.Serialize(value));
            var message = _builder.GenerateMessage(MessageType.SET_COMPONENT_PROPERTY_VALUE, (RequestBase x) => x.SetComponentPropertyValueRequest, data);
            var entry = new RequestEntry(message.Request.Id, userState, OnSetComponentPropertyValueCompleted);
            SendMessage(message, entry);
        }

        #region Completion handling

        /// <summary>
        /// RecordingName is refreshed only when a handler is attached. A null or empty name from
        /// the server keeps the last known name.
        /// </summary>
        private void OnGetRecordingNameCompleted(RequestEntry entry, MessageBase message)
        {
            if (GetRecordingNameCompleted != null)
            {
                var args = new GetRecordingNameCompletedEventArgs(entry.UserState, message.Response);
                if (!string.IsNullOrEmpty(args.RecordingName))
                {
                    RecordingName = args.RecordingName;
                }
                GetRecordingNameCompleted(this, args);
            }
        }

        /// <summary>
        /// Same rule: RecordingName changes only with a subscriber and a non-empty
        /// NewRecordingName.
        /// </summary>
        private void OnSetRecordingNameCompleted(RequestEntry entry, MessageBase message)
        {
            if (SetRecordingNameCompleted != null)
            {
                var args = new SetRecordingNameCompletedEventArgs(entry.UserState, message.Response);
                if (!string.IsNullOrEmpty(args.NewRecordingName))
                {
                    RecordingName = args.NewRecordingName;
                }
                SetRecordingNameCompleted(this, args);
            }
        }

        /// <summary>
        /// The reply is not inspected, so any reply is reported to subscribers as a completed set.
        /// </summary>
        private void OnSetComponentPropertyValueCompleted(RequestEntry entry, MessageBase message)
        {
            if (SetComponentPropertyValueCompleted != null)
            {
                SetComponentPropertyValueCompleted(this, new SetComponentPropertyValueCompletedEventArgs(entry.UserState));
            }
        }

        /// <summary>
        /// As for components, only userState is passed on.
        /// </summary>
        private void OnSetGrabberPropertyValueCompleted(RequestEntry entry, MessageBase message)
        {
            if (SetGrabberPropertyValueCompleted != null)
            {
                SetGrabberPropertyValueCompleted(this, new SetGrabberPropertyValueCompletedEventArgs(entry.UserState));
            }
        }

        private void OnGetComponentPropertyValuesCompleted(RequestEntry entry, MessageBase message)
        {
            if (GetComponentPropertyValuesCompleted != null)
            {
                // Hands the raw Response to the args without a null check.
                GetComponentPropertyValuesCompleted(this, new GetComponentPropertyValuesCompletedEventArgs(message.Response, entry.UserState));
            }
        }

        private void OnGetGrabberPropertyValuesCompleted(RequestEntry entry, MessageBase message)
        {
            if (GetGrabberPropertyValuesCompleted != null)
            {
                GetGrabberPropertyValuesCompleted(this, new GetGrabberPropertyValuesCompletedEventArgs(message.Response, entry.UserState));
            }
        }

        private void OnStartRecordingCompleted(RequestEntry entry, MessageBase message)
        {
            if (StartRecordingCompleted != null)
            {
                // Reports completion no matter what the reply contains.
                StartRecordingCompleted(this, new StartRecordingCompletedEventArgs(entry.UserState));
            }
        }

        private void OnStopRecordingCompleted(RequestEntry entry, MessageBase message)
        {
            if (StopRecordingCompleted != null)
            {
                StopRecordingCompleted(this, new StopRecordingCompletedEventArgs(entry.UserState));
            }
        }

        private void OnPauseRecordingCompleted(RequestEntry entry, MessageBase message)
        {
            if (PauseRecordingCompleted != null)
            {
                PauseRecordingCompleted(this, new PauseRecordingCompletedEventArgs(entry.UserState));
            }
        }

        /// <summary>
        /// The query source is read at once, so a reply without a catalog throws here and
        /// ProcessReply drops it. The CatalogEntry objects are created lazily, afresh each time a
        /// subscriber enumerates the catalog.
        /// </summary>
        private void OnGetCatalogCompleted(RequestEntry entry, MessageBase message)
        {
            if (GetCatalogCompleted != null)
            {
                var catalog = from x in message.Response.GetOutputCatalogResponse.Catalog.Entries
                              select (ICatalogEntry) new CatalogEntry(x);
                GetCatalogCompleted(this, new GetCatalogCompletedEventArgs(catalog, entry.UserState));
            }
        }
 
        /// <summary>
        /// The same deferred projection. Each enumeration creates new GrabberPlugin objects, and
        /// each one gets GetSuggestedValues so it can fetch suggestions later.
        /// </summary>
        private void OnListGrabberPluginsCompleted(RequestEntry entry, MessageBase message)
        {
            if (ListGrabberPluginsCompleted != null)
            {
                var plugins = message.Response.ListGrabberPluginsResponse.GrabberPlugins;

                var iplugins = from x in plugins
                               select (IGrabberPlugin) new Data.GrabberPlugin(x, GetSuggestedValues);

                ListGrabberPluginsCompleted(this, new ListGrabberPluginsCompletedEventArgs(iplugins, entry.UserState));
            }
        }

        /// <summary>
        /// A blocking wrapper around GetPropertyValueSuggestionsAsync. The wait handle doubles as
        /// userState, so the temporary handler reacts only to the reply for this call and ignores
        /// every other suggestion reply. If no match arrives within 3 seconds it returns null. A
        /// reply that comes later finds the handler already removed.
        /// </summary>
        private IEnumerable<SuggestedValue> GetSuggestedValues(IGrabberPlugin plugin, string propertyName)
        {
            var waitHandle = new ManualResetEvent(false);
            GetPropertyValueSuggestionsCompletedEventArgs result = null;
            EventHandler<GetPropertyValueSuggestionsCompletedEventArgs> handler = (s, a) => 
                {
                    if (a.UserState == waitHandle)
                    {
                        result = a;
                        waitHandle.Set();
                    }
                };

            // The handler is attached before the request is sent, so a fast reply cannot be
            // missed.
            GetPropertyValueSuggestionsCompleted += handler;
            // The plugin's Name is sent as the grabber plugin name.
            GetPropertyValueSuggestionsAsync(plugin.Name, propertyName, waitHandle);
            // A timeout leaves result null, so null is returned.
            waitHandle.WaitOne(TimeSpan.FromSeconds(3));
            GetPropertyValueSuggestionsCompleted -= handler;
            return result == null ? null : result.Suggestions;
        }

        /// <summary>
        /// The state integers are cast to enums, and GetRunningStateResponse is read without a null
        /// check.
        /// </summary>
        private void OnGetPipelineStateCompleted(RequestEntry entry, MessageBase message)
        {
            if (GetPipelineStateCompleted != null)
            {
                GetPipelineStateCompleted(this, new GetPipelineStateCompletedEventArgs((PipelineState) message.Response.GetRunningStateResponse.State,
                                                             (RecordingState) message.Response.GetRunningStateResponse.RecordingState,
                                                             entry.UserState));
            }
        }

        #endregion

        #region Pipelines

        public void SendPipelineToRecorder(PipelineDefinition pipeline, object userState)
        {
            // Converts the definition with ToProtobuf, then sends it through the Pipeline
            // overload.
            SendPipelineToRecorder(pipeline.ToProtobuf(), userState);
        }

        /// <summary>
        /// The file must start with a Pipeline with a Base128 length prefix, as the Pipeline Builder
        /// writes it. A missing file, a decode failure or a send failure is swallowed, and then no
        /// completion event follows.
        /// </summary>
        public void SendPipelineToRecorder(string pipelinePath, object userState)
        {

            try
            {
                var file = new FileInfo(pipelinePath);
                if (file.Exists)
                {
                    using (var stream = File.Open(pipelinePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // Reads only the first length-prefixed Pipeline; any bytes after it are
                        // ignored.
                        var pipeline = ProtoBuf.Serializer.DeserializeWithLengthPrefix<Pipeline>(stream, PrefixStyle.Base128);
                        SendPipelineToRecorder(pipeline, userState);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the same SET_PIPELINE bytes that SendPipelineToRecorder sends, but registers no
        /// RequestEntry and sends nothing. A reply carrying this id would find no entry and raise
        /// no event.
        /// </summary>
        public byte[] GeneratePipelineRequest(Pipeline pipeline)
        {
            var message = _builder.GenerateMessage(MessageType.SET_PIPELINE, (RequestBase x) => x.SetPipelineRequest,
                                                   new SetPipelineRequestMessage
                                                       {
                                                           Pipeline = pipeline
                                                       });
            return SerializeToByteArray(message);
        }

        public void SendPipelineToRecorder(Pipeline pipeline, object userState)
        {
            var message = _builder.GenerateMessage(MessageType.SET_PIPELINE, (RequestBase x) => x.SetPipelineRequest,
                                                   new SetPipelineRequestMessage
                                                       {
                                                           Pipeline = pipeline
                                                       });
            // The completion passes the server Response and userState to
            // SendPipelineToRecorderCompleted.
            var entry = new RequestEntry(message.Request.Id, userState, OnPipelineSendCompleted);
            SendMessage(message, entry);
        }


        public void StartPipelineAsync()
        {
            StartPipelineAsync(null);
        }

        public void StartPipelineAsync(object userState)
        {
            // Start
            var message = _builder.GenerateMessage(MessageType.START_PIPELINE, (RequestBase x) => x.StartPipelineRequest);
            // The completion reports success with userState whatever the reply says.
            var entry = new RequestEntry(message.Request.Id, userState, OnStartCompleted);
            SendMessage(message, entry);
        }

        public void AutoCalibrateGrabbersAsync()
        {
            // The Async form forwards to AutoCalibrateGrabbers, which is the overload that takes
            // userState.
            AutoCalibrateGrabbers(null);
        }

        public void AutoCalibrateGrabbers(object userState)
        {
            var message = _builder.GenerateMessage(MessageType.AUTO_CALIBRATE, (RequestBase x) => x.AutoCalibrateRequest);
            // userState is stored, but the completion raises AutoCalibrateCompleted with
            // EventArgs.Empty, so it never reaches subscribers.
            var entry = new RequestEntry(message.Request.Id, userState, OnAutoCalibrateCompleted);
            SendMessage(message, entry);
        }

        public void StopPipelineAsync()
        {
            StopPipelineAsync(null);
        }

        public void StopPipelineAsync(object userState)
        {
            var message = _builder.GenerateMessage(MessageType.STOP_PIPELINE, (RequestBase x) => x.StopPipelineRequest);
            // The completion reports success with userState whatever the reply says.
            var entry = new RequestEntry(message.Request.Id, userState, OnStopCompleted);

            SendMessage(message, entry);
        }

        #endregion

        #region Callbacks

        private void OnStartCompleted(RequestEntry entry, MessageBase message)
        {
            if (StartCompleted != null)
            {
                // Always reports no error and no cancellation, whatever the reply contains.
                StartCompleted(this, new AsyncCompletedEventArgs(null, false, entry.UserState));
            }
        }

        private void OnStopCompleted(RequestEntry entry, MessageBase message)
        {
            if (StopCompleted != null)
            {
                // Always reports no error and no cancellation, whatever the reply contains.
                StopCompleted(this, new AsyncCompletedEventArgs(null, false, entry.UserState));
            }
        }

        private void OnAutoCalibrateCompleted(RequestEntry entry, MessageBase message)
        {
            if (AutoCalibrateCompleted != null)
            {
                AutoCalibrateCompleted(this, System.EventArgs.Empty);
            }
        }

        private void OnPipelineSendCompleted(RequestEntry entry, MessageBase message)
        {
            if (SendPipelineToRecorderCompleted != null)
            {
                // The args are built from the whole Response, with no null check here.
                var args = new SendPipelineToRecorderCompletedEventArgs(message.Response, entry.UserState);
                SendPipelineToRecorderCompleted(this, args);
            }
        }

        #endregion

        #region File handling

        private void OnListDirectoryContentsCompleted(RequestEntry entry, MessageBase message)
        {
            if (ListDirectoryContentsCompleted != null)
            {
                // Passes the raw Response along with userState.
                ListDirectoryContentsCompleted(this, new ListDirectoryContentsCompletedEventArgs(entry.UserState, message.Response));
            }
        }

        private void OnCreateDirectoryCompleted(RequestEntry entry, MessageBase message)
        {
            if (CreateDirectoryCompleted != null)
            {
                // Passes the raw Response along with userState.
                CreateDirectoryCompleted(this, new CreateDirectoryCompletedEventArgs(entry.UserState, message.Response));
            }
        }

        #endregion

        /// <summary>
        /// The query source is read at once, so a reply without the response field is dropped by
        /// ProcessReply. The plugin objects are created anew on each enumeration.
        /// </summary>
        private void OnListPipelineComponentPluginsCompleted(RequestEntry entry, MessageBase message)
        {
            if (ListPipelineComponentPluginsCompleted != null)
            {
                var plugins = from x in message.Response.ListPipelineComponentsResponse.PipelineComponentPlugins
                              select (IPipelineComponentPlugin)new Data.PipelineComponentPlugin(x);
                ListPipelineComponentPluginsCompleted(this, new ListPipelineComponentsCompletedEventArgs(plugins, entry.UserState));
            }
        }

        #region Files

        /// <summary>
        /// Raised only for a reply that has a DeletePathResponse. The args hold the path the server
        /// reports, not the caller's userState.
        /// </summary>
        private void OnDeletePathCompleted(RequestEntry entry, MessageBase message)
        {
            if (DeletePathCompleted != null && message.Response != null && message.Response.DeletePathResponse != null)
            {
                DeletePathCompleted(this, new DeletePathCompletedEventArgs(message.Response.DeletePathResponse.Path));
            }
        }

        /// <summary>
        /// Old and new paths come from the server's response; userState is not passed on.
        /// </summary>
        private void OnRenamePathCompleted(RequestEntry entry, MessageBase message)
        {
            if (RenamePathCompleted != null && message.Response != null && message.Response.RenamePathResponse != null)
            {
                RenamePathCompleted(this,
                    new RenamePathCompletedEventArgs(message.Response.RenamePathResponse.OldPath, message.Response.RenamePathResponse.NewPath));
            }
        }

        #endregion

        /// <summary>
        /// Raised only when the reply has a DiscoverDevicesResponse, which is passed on whole with
        /// userState.
        /// </summary>
        private void OnDiscoverDevicesCompleted(RequestEntry entry, MessageBase message)
        {
            if (DiscoverDevicesCompleted != null && message.Response != null && message.Response.DiscoverDevicesResponse != null)
            {
                DiscoverDevicesCompleted(this,
                    new DiscoverDevicesCompletedEventArgs(message.Response.DiscoverDevicesResponse, entry.UserState));
            }
        }

        /// <summary>
        /// Built eagerly. The response field is read without a null check. A suggestion with no
        /// values makes First throw; ProcessReply drops that exception and no event fires.
        /// </summary>
        private void OnGetPropertyValueSuggestionsCompleted(RequestEntry entry, MessageBase message)
        {
            var handler = GetPropertyValueSuggestionsCompleted;
            if (handler != null)
            {
                var suggestions = message.Response.GetPropertyValueSuggestionsResponse.SuggestedValues;
                var isuggestions = (from x in suggestions
                                    select new SuggestedValue(PropertyValueDeserializer.Deserialize(x.Value.Values.First()), x.Description)).ToList();
                handler(this, new GetPropertyValueSuggestionsCompletedEventArgs(isuggestions, entry.UserState));
            }
        }

        /// <summary>
        /// Encodes the returned Pipeline again as protobuf bytes. Subscribers get null when the
        /// reply has no GetPipelineResponse or the encoding produced no bytes.
        /// </summary>
        private void OnGetPipelineCompleted(RequestEntry entry, MessageBase message)
        {
            var handler = GetPipelineCompleted;
            if (handler != null)
            {
                using (var stream = new MemoryStream())
                {
                    if (message.Response.GetPipelineResponse != null)
                    {
                        ProtoBuf.Serializer.Serialize(stream, message.Response.GetPipelineResponse.Pipeline);
                    }
                    // The stream length decides between a byte array and null.
                    handler(this, new GetPipelineCompletedEventArgs(stream.Length > 0 ? stream.ToArray() : null, entry.UserState));
                }
            }
        }

        private void OnGetConnectionStatisticsCompleted(RequestEntry entry, MessageBase message)
        {
            var handler = GetConnectionStatisticsCompleted;
            if (handler != null)
            {
                // Built eagerly; each entry copies the source and sink names, ids and rates.
                var statistics =
                    (from x in message.Response.GetConnectionStatisticsResponse.ConnectionStatistics
                    select new SDK.Recorder.Interfaces.EventArgs.ConnectionStatistics(x.SourceComponentName,
                                                                                       x.SinkComponentName,
                                                                                       x.SourceComponentId,
                                                                                       x.SinkComponentId,
                                                                                       x.PacketsPerSecond,
                                                                                       (ulong)x.BytesPerSecond)).ToList();

                handler(this, new GetConnectionStatisticsCompletedEventArgs(statistics, entry.UserState));
            }
        }

        private void OnToggleDayNightCompleted(RequestEntry entry, MessageBase message)
        {
            var handler = ToggleDayNightCompleted;
            if (handler != null)
            {
                // Only userState is passed on; the reply is not inspected.
                handler(this, new ToggleDayNightCompletedEventArgs(entry.UserState));
            }
        }

        #region File handling

        public void DeletePathAsync(string path)
        {
            DeletePathAsync(path,null);
        }

        public void DeletePathAsync(string path, object userState)
        {
            // The path is sent as given. The completion reports the path returned by the server.
            var data = new DeletePathRequestMessage()
                       {
                           Path = path
                       };
            var message = _builder.GenerateMessage(MessageType.DELETE_PATH, (RequestBase x) => x.DeletePathRequest, data);
            var entry = new RequestEntry(message.Request.Id, userState, OnDeletePathCompleted);
            SendMessage(message, entry);
        }

        public void DiscoverDevicesAsync()
        {
            DiscoverDevicesAsync(null);
        }

        public void DiscoverDevicesAsync(object userState)
        {
            // The reply is raised only when it carries a DiscoverDevicesResponse.
            var message = _builder.GenerateMessage(MessageType.DISCOVER_DEVICES, (RequestBase x) => x.DiscoverDevicesRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnDiscoverDevicesCompleted);
            SendMessage(message, entry);
        }

        public void RenamePathAsync(string oldPath, string newPath)
        {
            RenamePathAsync(oldPath,newPath, null);
        }

        public void RenamePathAsync(string oldPath, string newPath, object userState)
        {
            // Both paths are sent as given; the completion reports the paths returned by the
            // server.
            var data = new RenamePathRequestMessage()
                       {
                           NewPath = newPath,
                           OldPath = oldPath
                       };
            var message = _builder.GenerateMessage(MessageType.RENAME_PATH, (RequestBase x) => x.RenamePathRequest, data);
            var entry = new RequestEntry(message.Request.Id, userState, OnRenamePathCompleted);
            SendMessage(message, entry);
        }

        public void GetPropertyValueSuggestionsAsync(string grabberPlugin, string propertyName)
        {
            GetPropertyValueSuggestionsAsync(grabberPlugin, propertyName, null);
        }

        public void GetPropertyValueSuggestionsAsync(string grabberPlugin, string propertyName, object userState)
        {
            // The reply goes to every GetPropertyValueSuggestionsCompleted subscriber, including
            // any waiting GetSuggestedValues call, which picks out its own reply by userState.
            var data = new GetPropertyValueSuggestionsRequestMessage()
                        {
                            GrabberPluginName = grabberPlugin,
                            PropertyName = propertyName
                        };
            var message = _builder.GenerateMessage(MessageType.GET_PROPERTY_VALUE_SUGGESTIONS,
                             (RequestBase x) => x.GetPropertyValueSuggestionsRequest, data);
            var entry = new RequestEntry(message.Request.Id, userState, OnGetPropertyValueSuggestionsCompleted);
            SendMessage(message, entry);
            
        }

        public void GetPipelineAsync(object userState)
        {
            // The pipeline returns as protobuf bytes, or null, through GetPipelineCompleted.
            var message = _builder.GenerateMessage(MessageType.GET_PIPELINE, (RequestBase x) => x.GetPipelineRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnGetPipelineCompleted);
            SendMessage(message, entry);
        }

        public void GetPipelineAsync()
        {
            GetPipelineAsync(null);
        }

        public void GetConnectionStatisticsAsync()
        {
            GetConnectionStatisticsAsync(null);
        }

        public void GetConnectionStatisticsAsync(object userState)
        {
            // The statistics list is built in OnGetConnectionStatisticsCompleted.
            var message = _builder.GenerateMessage(MessageType.GET_CONNECTION_STATISTICS, (RequestBase x) => x.GetConnectionStatisticsRequest);
            var entry = new RequestEntry(message.Request.Id, userState, OnGetConnectionStatisticsCompleted);
            SendMessage(message, entry);
        }

        public void ToggleDayNightAsync(bool enabled)
        {
            // enabled is passed on as nightMode, so true asks for night.
            ToggleDayNightAsync(enabled, null);
        }

        public void ToggleDayNightAsync(bool nightMode, object userState)
        {
            // Without a payload argument, GenerateMessage must still leave ToggleDayNightRequest
            // non-null, because State is written into it directly on the next line.
            var message = _builder.GenerateMessage(MessageType.TOGGLE_DAY_NIGHT, (RequestBase x) => x.ToggleDayNightRequest);
            // true maps to Night and false to Day.
            message.Request.ToggleDayNightRequest.State = nightMode ? ToggleDayNightRequestMessage.DayNightState.Night : ToggleDayNightRequestMessage.DayNightState.Day;
            var entry = new RequestEntry(message.Request.Id, userState, OnToggleDayNightCompleted);
            SendMessage(message, entry);
        }

        #endregion
    }
}
