// Stand-in recorder server: answers the recorder client's requests (REQ/REP on PORT) with the
// state that it keeps, and publishes events (PUB on PORT + 1, topics "main" and "log-<level>").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NetMQ;
using ProtoBuf;
using Telviren.Recorder.ControlMessages;
using Telviren.Recorder.ControlMessages.Discovery;
using Telviren.Recorder.ControlMessages.Events;
using RunningState = Telviren.Recorder.ControlMessages.GetRunningStateResponseMessage.RunningState;
using RecordingState = Telviren.Recorder.ControlMessages.GetRunningStateResponseMessage.RecordingStateEnum;

namespace Telviren.Stubs.RecorderServer
{
    public sealed class RecorderServer : IDisposable
    {
        private readonly int _port;
        private readonly Folders _folders;
        private NetMQContext _context;
        private NetMQSocket _replies;
        private NetMQSocket _events;
        private LiveData _live;
        private Thread _thread;
        private volatile bool _stop;

        private Pipeline _pipeline;
        private RunningState _running = RunningState.RUNNINGSTATE_NO_PIPELINE;
        private RecordingState _recording = RecordingState.RECORDINGSTATE_NO_PIPELINE;
        private string _recordingName = "Recording";
        private bool _night;
        /// <summary>Property values by grabber or component name, then by property name.</summary>
        private readonly Dictionary<string, Dictionary<string, List<PropertyValue>>> _values = new Dictionary<string, Dictionary<string, List<PropertyValue>>>();
        /// <summary>Plug-in by grabber or component name.</summary>
        private readonly Dictionary<string, string> _plugins = new Dictionary<string, string>();

        /// <param name="port">Commands on this loopback port, events on the next, live streams on the five after.</param>
        /// <param name="folder">The folder that the recorder's disk shows.</param>
        public RecorderServer(int port, string folder)
        {
            _port = port;
            _folders = new Folders(folder);
        }

        public void Start()
        {
            _context = NetMQContext.Create();
            _replies = _context.CreateResponseSocket();
            _replies.Options.Linger = TimeSpan.Zero;
            _replies.Bind(Url(_port));
            _events = _context.CreatePublisherSocket();
            _events.Options.Linger = TimeSpan.Zero;
            _events.Bind(Url(_port + 1));
            _live = new LiveData(_context, _port + 2);
            _replies.ReceiveReady += (s, e) => Reply();
            _thread = new Thread(Serve) { Name = "recorder requests" };
            _thread.Start();
        }

        private static string Url(int port)
        {
            return string.Format(CultureInfo.InvariantCulture, "tcp://127.0.0.1:{0}", port);
        }

        private void Serve()
        {
            while (!_stop)
            {
                _replies.Poll(TimeSpan.FromMilliseconds(100));
            }
            Publish("main", new EventBase { Type = EventType.SHUTTING_DOWN, ShuttingDownEvent = new ShuttingDownEventMessage() });
        }

        private void Reply()
        {
            var request = _replies.Receive();
            MessageBase message;
            using (var stream = new MemoryStream(request))
            {
                message = Serializer.Deserialize<MessageBase>(stream);
            }
            var reply = new MessageBase();
            if (message.Request != null)
            {
                reply.Response = new ResponseBase { ResponseTo = message.Request.Id, Type = message.Request.Type };
                try
                {
                    Handle(message.Request, reply.Response);
                }
                catch (Exception e)
                {
                    reply.Response.Errors.Add(new ResponseError { Description = e.Message });
                    Log(LogVerbosity.Error, message.Request.Type + ": " + e.Message);
                }
            }
            _replies.Send(Serialize(reply));
        }

        private void Handle(RequestBase request, ResponseBase response)
        {
            switch (request.Type)
            {
                case MessageType.PING:
                    response.PingResponse = new PingResponseMessage();
                    return;
                case MessageType.GET_RUNNING_STATE:
                    response.GetRunningStateResponse = new GetRunningStateResponseMessage { State = _running, RecordingState = _recording };
                    return;
                case MessageType.SET_PIPELINE:
                    SetPipeline(request.SetPipelineRequest.Pipeline);
                    return;
                case MessageType.GET_PIPELINE:
                    if (_pipeline == null)
                    {
                        throw new InvalidOperationException("No pipeline has been set");
                    }
                    response.GetPipelineResponse = new GetPipelineResponseMessage { Pipeline = _pipeline };
                    return;
                case MessageType.START_PIPELINE:
                    RequirePipeline();
                    SetState(RunningState.RUNNINGSTATE_RUNNING, _recording);
                    return;
                case MessageType.STOP_PIPELINE:
                    RequirePipeline();
                    SetState(RunningState.RUNNINGSTATE_STOPPED, RecordingState.RECORDINGSTATE_STOPPED);
                    return;
                case MessageType.START_RECORDING:
                    if (_running != RunningState.RUNNINGSTATE_RUNNING)
                    {
                        throw new InvalidOperationException("The pipeline is not running");
                    }
                    SetState(_running, RecordingState.RECORDINGSTATE_RUNNING);
                    response.StartRecordingResponse = new StartRecordingResponseMessage();
                    return;
                case MessageType.PAUSE_RECORDING:
                    RequireRecording();
                    SetState(_running, RecordingState.RECORDINGSTATE_PAUSED);
                    response.PauseRecordingResponse = new PauseRecordingResponseMessage();
                    return;
                case MessageType.STOP_RECORDING:
                    RequireRecording();
                    SetState(_running, RecordingState.RECORDINGSTATE_STOPPED);
                    response.StopRecordingResponse = new StopRecordingResponseMessage();
                    return;
                case MessageType.LIST_GRABBER_PLUGINS:
                    response.ListGrabberPluginsResponse = new ListGrabberPluginsResponseMessage();
                    response.ListGrabberPluginsResponse.GrabberPlugins.AddRange(Plugins.Grabbers);
                    return;
                case MessageType.LIST_PIPELINE_COMPONENTS:
                    response.ListPipelineComponentsResponse = new ListPipelineComponentsResponseMessage();
                    response.ListPipelineComponentsResponse.PipelineComponentPlugins.AddRange(Plugins.Components);
                    return;
                case MessageType.GET_OUTPUT_CATALOG:
                    response.GetOutputCatalogResponse = new GetOutputCatalogResponseMessage { Catalog = _live.Catalog };
                    return;
                case MessageType.LIST_GRABBER_INSTANCES:
                    response.ListGrabberInstancesResponse = new ListGrabberInstancesResponseMessage();
                    response.ListGrabberInstancesResponse.Instances.AddRange(Grabbers().Select(x =>
                        new ListGrabberInstancesResponseMessage.GrabberInstance { Name = x.Name, PluginName = x.GrabberType }));
                    return;
                case MessageType.LIST_COMPONENT_INSTANCES:
                    response.ListComponentInstancesResponse = new ListComponentInstancesResponseMessage();
                    response.ListComponentInstancesResponse.Instances.AddRange(Components().Select(x =>
                        new ListComponentInstancesResponseMessage.ComponentInstance { Name = ComponentName(x), ComponentName = x.ComponentType }));
                    return;
                case MessageType.GET_COMPONENT_PROPERTY_VALUES:
                    response.GetComponentPropertyValuesResponse = new GetComponentPropertyValuesResponseMessage { ComponentName = request.GetComponentPropertyValuesRequest.ComponentName };
                    response.GetComponentPropertyValuesResponse.Properties.AddRange(Values(request.GetComponentPropertyValuesRequest.ComponentName));
                    return;
                case MessageType.GET_GRABBER_PROPERTY_VALUES:
                    response.GetGrabberPropertyValuesResponse = new GetGrabberPropertyValuesResponseMessage { GrabberName = request.GetGrabberPropertyValuesRequest.GrabberName };
                    response.GetGrabberPropertyValuesResponse.Properties.AddRange(Values(request.GetGrabberPropertyValuesRequest.GrabberName));
                    return;
                case MessageType.SET_COMPONENT_PROPERTY_VALUE:
                    SetValue(request.SetComponentPropertyValueRequest.ComponentName, request.SetComponentPropertyValueRequest.Property);
                    response.SetComponentPropertyValueResponse = new SetComponentPropertyValueResponseMessage();
                    return;
                case MessageType.SET_GRABBER_PROPERTY_VALUE:
                    SetValue(request.SetGrabberPropertyValueRequest.GrabberName, request.SetGrabberPropertyValueRequest.Property);
                    response.SetGrabberPropertyValueResponse = new SetGrabberPropertyValueResponseMessage();
                    return;
                case MessageType.GET_PROPERTY_VALUE_SUGGESTIONS:
                    response.GetPropertyValueSuggestionsResponse = Suggestions(request.GetPropertyValueSuggestionsRequest);
                    return;
                case MessageType.LIST_DIRECTORY_CONTENTS:
                    response.ListDirectoryContentsResponse = new ListDirectoryContentsResponseMessage { Path = request.ListDirectoryContentsRequest.Path };
                    response.ListDirectoryContentsResponse.Contents.AddRange(_folders.List(request.ListDirectoryContentsRequest.Path));
                    return;
                case MessageType.CREATE_DIRECTORY:
                    _folders.Create(request.CreateDirectoryRequest.Path);
                    response.CreateDirectoryResponse = new CreateDirectoryResponseMessage();
                    return;
                case MessageType.DELETE_PATH:
                    _folders.Delete(request.DeletePathRequest.Path);
                    response.DeletePathResponse = new DeletePathResponseMessage { Path = request.DeletePathRequest.Path };
                    return;
                case MessageType.RENAME_PATH:
                    _folders.Rename(request.RenamePathRequest.OldPath, request.RenamePathRequest.NewPath);
                    response.RenamePathResponse = new RenamePathResponseMessage { OldPath = request.RenamePathRequest.OldPath, NewPath = request.RenamePathRequest.NewPath };
                    return;
                case MessageType.GET_RECORDING_NAME:
                    response.GetRecordingNameResponse = new GetRecordingNameResponseMessage { RecordingName = _recordingName };
                    return;
                case MessageType.SET_RECORDING_NAME:
                    _recordingName = request.SetRecordingNameRequest.RecordingName;
                    response.SetRecordingNameResponse = new SetRecordingNameResponseMessage { RecordingName = _recordingName };
                    return;
                case MessageType.GET_CONNECTION_STATISTICS:
                    response.GetConnectionStatisticsResponse = Statistics();
                    return;
                case MessageType.TOGGLE_DAY_NIGHT:
                    _night = request.ToggleDayNightRequest.State == ToggleDayNightRequestMessage.DayNightState.Night;
                    Log(LogVerbosity.Info, _night ? "Cameras set to night" : "Cameras set to day");
                    response.ToggleDayNightResponse = new ToggleDayNightResponseMessage();
                    return;
                case MessageType.AUTO_CALIBRATE:
                    Log(LogVerbosity.Info, "Grabbers calibrated");
                    response.AutoCalibrateResponse = new AutoCalibrateResponseMessage();
                    return;
                case MessageType.DISCOVER_DEVICES:
                    response.DiscoverDevicesResponse = new DiscoverDevicesResponseMessage();
                    PublishDiscoveredDevices();
                    return;
                case MessageType.DISCOVER_SYSTEMS:
                    var found = new DiscoveredSystemEventMessage();
                    found.Systems.Add(new DiscoveredSystemMessage { system = DiscoveredSystemMessage.SystemType.SystemV2, name = "Recorder stand-in", hostname = "127.0.0.1" });
                    Publish("main", new EventBase { Type = EventType.DISCOVERED_SYSTEM, DiscoveredSystemEvent = found });
                    return;
                default:
                    throw new NotSupportedException("Unknown request type " + (int)request.Type);
            }
        }

        private void SetPipeline(Pipeline pipeline)
        {
            if (_running == RunningState.RUNNINGSTATE_RUNNING)
            {
                throw new InvalidOperationException("Stop the pipeline before setting another");
            }
            _pipeline = pipeline;
            _values.Clear();
            _plugins.Clear();
            foreach (var grabber in Grabbers())
            {
                _plugins[grabber.Name] = grabber.GrabberType;
                _values[grabber.Name] = WithDefaults(grabber.GrabberType, grabber.Properties);
            }
            foreach (var component in Components())
            {
                _plugins[ComponentName(component)] = component.ComponentType;
                _values[ComponentName(component)] = WithDefaults(component.ComponentType, component.Properties);
            }
            if (pipeline.RecordingSettings != null && !string.IsNullOrEmpty(pipeline.RecordingSettings.Name))
            {
                _recordingName = pipeline.RecordingSettings.Name;
            }
            SetState(RunningState.RUNNINGSTATE_INITIALIZED, RecordingState.RECORDINGSTATE_STOPPED);
        }

        /// <summary>The pipeline's values, and the plug-in's defaults for the properties that it leaves out.</summary>
        private static Dictionary<string, List<PropertyValue>> WithDefaults(string plugin, IEnumerable<Property> properties)
        {
            var values = Plugins.Defaults(plugin).ToDictionary(x => x.Key, x => new List<PropertyValue> { new PropertyValue { StringValue = x.Value } });
            foreach (var property in properties)
            {
                values[property.Key] = property.Values.ToList();
            }
            return values;
        }

        private IEnumerable<GrabberDefinition> Grabbers()
        {
            return _pipeline == null ? Enumerable.Empty<GrabberDefinition>() : _pipeline.Grabbers;
        }

        private IEnumerable<PipelineComponentDefinition> Components()
        {
            return _pipeline == null || _pipeline.RecordingSettings == null
                ? Enumerable.Empty<PipelineComponentDefinition>()
                : _pipeline.RecordingSettings.PipelineComponents;
        }

        /// <summary>A component without a name is called after its type and id, e.g. "Delay 3".</summary>
        private static string ComponentName(PipelineComponentDefinition component)
        {
            return component.NameSpecified ? component.Name : component.ComponentType + " " + component.Id;
        }

        private void RequirePipeline()
        {
            if (_pipeline == null)
            {
                throw new InvalidOperationException("No pipeline has been set");
            }
        }

        private void RequireRecording()
        {
            if (_recording != RecordingState.RECORDINGSTATE_RUNNING && _recording != RecordingState.RECORDINGSTATE_PAUSED)
            {
                throw new InvalidOperationException("Not recording");
            }
        }

        private void SetState(RunningState running, RecordingState recording)
        {
            _running = running;
            _recording = recording;
            Publish("main", new EventBase
            {
                Type = EventType.NEW_PIPELINE_STATE,
                NewPipelineStateEvent = new NewPipelineStateEventMessage
                {
                    State = (NewPipelineStateEventMessage.PipelineState)running,
                    RecordingState = (NewPipelineStateEventMessage.RecordingStateEnum)recording
                }
            });
            Log(LogVerbosity.Info, "Pipeline " + running + ", recording " + recording);
        }

        private IEnumerable<Property> Values(string name)
        {
            Dictionary<string, List<PropertyValue>> values;
            if (!_values.TryGetValue(name ?? "", out values))
            {
                throw new ArgumentException("No grabber or component " + name);
            }
            return values.Select(x =>
            {
                var property = new Property { Key = x.Key };
                property.Values.AddRange(x.Value);
                return property;
            }).ToList();
        }

        private void SetValue(string name, Property property)
        {
            Dictionary<string, List<PropertyValue>> values;
            if (!_values.TryGetValue(name ?? "", out values))
            {
                throw new ArgumentException("No grabber or component " + name);
            }
            var known = Plugins.PropertyNames(_plugins[name]);
            if (known != null && !known.Contains(property.Key))
            {
                throw new ArgumentException(_plugins[name] + " has no property " + property.Key);
            }
            values[property.Key] = property.Values.ToList();
            Log(LogVerbosity.Info, name + "." + property.Key + " set");
        }

        private static GetPropertyValueSuggestionsResponseMessage Suggestions(GetPropertyValueSuggestionsRequestMessage request)
        {
            var suggestions = Plugins.Suggestions(request.GrabberPluginName, request.PropertyName);
            if (suggestions == null)
            {
                throw new ArgumentException("No suggestions for " + request.GrabberPluginName + "." + request.PropertyName);
            }
            var response = new GetPropertyValueSuggestionsResponseMessage { GrabberPluginName = request.GrabberPluginName };
            foreach (var suggestion in suggestions)
            {
                var value = new Property { Key = request.PropertyName };
                value.Values.Add(new PropertyValue { StringValue = suggestion });
                response.SuggestedValues.Add(new SuggestedValueMessage { Value = value, Description = "Serial port " + suggestion });
            }
            return response;
        }

        /// <summary>
        /// One entry per connection of the pipeline; while it runs, each carries what the live
        /// streams published in the last second.
        /// </summary>
        private GetConnectionStatisticsResponseMessage Statistics()
        {
            var response = new GetConnectionStatisticsResponseMessage();
            if (_pipeline == null || _pipeline.RecordingSettings == null)
            {
                return response;
            }
            var running = _running == RunningState.RUNNINGSTATE_RUNNING;
            var components = _pipeline.RecordingSettings.PipelineComponents;
            foreach (var connection in _pipeline.RecordingSettings.PipelineComponentConnections)
            {
                var from = components.FirstOrDefault(x => x.Id == connection.FromId);
                var to = components.FirstOrDefault(x => x.Id == connection.ToId);
                response.ConnectionStatistics.Add(new ConnectionStatistics
                {
                    SourceComponentName = from == null ? "" : ComponentName(from),
                    SinkComponentName = to == null ? "" : ComponentName(to),
                    SourceComponentId = connection.FromId,
                    SinkComponentId = connection.ToId,
                    PacketsPerSecond = running ? _live.PacketsPerSecond : 0,
                    BytesPerSecond = running ? _live.BytesPerSecond : 0
                });
            }
            return response;
        }

        private void PublishDiscoveredDevices()
        {
            var found = new DiscoveredDeviceEventMessage();
            var camera = new DiscoveredDeviceMessage { GrabberType = "Camera", GrabberName = "Camera 2" };
            var frameRate = new Property { Key = "FrameRate" };
            frameRate.Values.Add(new PropertyValue { StringValue = "5" });
            camera.Properties.Add(frameRate);
            found.Devices.Add(camera);
            var gps = new DiscoveredDeviceMessage { GrabberType = "NMEA", GrabberName = "GPS 2" };
            var port = new Property { Key = "Port" };
            port.Values.Add(new PropertyValue { StringValue = "/dev/ttyUSB0" });
            gps.Properties.Add(port);
            found.Devices.Add(gps);
            Publish("main", new EventBase { Type = EventType.DISCOVERED_DEVICE, DiscoveredDeviceEvent = found });
        }

        private void Log(LogVerbosity level, string text)
        {
            Console.WriteLine("[{0}] {1}", level, text);
            Publish("log-" + level.ToString().ToLowerInvariant(), new EventBase { Type = EventType.LOG_MESSAGE, LogMessageEvent = new LogMessageEventMessage { Message = text } });
        }

        /// <summary>An event goes out as two frames: the topic, then the MessageBase.</summary>
        private void Publish(string topic, EventBase e)
        {
            var message = new MessageBase();
            message.Events.Add(e);
            _events.SendMore(Encoding.ASCII.GetBytes(topic));
            _events.Send(Serialize(message));
        }

        private static byte[] Serialize(MessageBase message)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, message);
                return stream.ToArray();
            }
        }

        /// <summary>Announces SHUTTING_DOWN and closes the sockets.</summary>
        public void Dispose()
        {
            if (_thread == null)
            {
                return;
            }
            _stop = true;
            _thread.Join();
            _thread = null;
            _live.Dispose();
            _context.Dispose();
        }
    }
}
