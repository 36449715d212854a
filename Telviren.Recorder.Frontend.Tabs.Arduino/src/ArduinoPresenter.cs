/*
 * Keeps one model for each Arduino grabber found in the streams catalog and connects each model to
 * the recorder and to stream messages. Catalog entries are scanned for Arduino grabbers, both the
 * ones present at construction and ones added later. Each new grabber name gets a placeholder
 * model and an asynchronous property request. When that request completes, a model chosen from the
 * returned properties replaces the placeholder, is shown in the view and is given the outgoing
 * streams. Later property reads, completed writes, messages and catalog changes are routed to
 * models by grabber name, with every dictionary access under one lock.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Tabs.Arduino.Models;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using System;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using System.Linq;
using System.Collections.Generic;


namespace Telviren.Recorder.Frontend.Tabs.Arduino
{
    public class ArduinoPresenter : TabPresenter<ArduinoTab>
    {
        public ArduinoPresenter(ArduinoTab view, IApplication application) :
            base(view, application)
        {
            _lock = new object();
            _models = new Dictionary<string, IArduinoModel>();

            SubscribeToStreams();
            Application.StreamsManager.CatalogEntryAdded += OnCatalogEntryAdded;
            Application.StreamsManager.CatalogChanged += OnCatalogChanged;

            Application.RecorderClient.GetGrabberPropertyValuesCompleted += RecorderClient_GetGrabberPropertyValuesCompleted;
            Application.RecorderClient.SetGrabberPropertyValueCompleted += RecorderClient_SetGrabberPropertyValueCompleted;
        }

        /// <summary>
        /// Guards _models and the model calls made while it is read; every method here that touches
        /// the dictionary takes it.
        /// </summary>
        private readonly object _lock;

        /// <summary>
        /// Maps each grabber name to its model; a name holds a DummyModel from discovery until its
        /// initialization response supplies a real model.
        /// </summary>
        private Dictionary<string, IArduinoModel> _models;  

        private void RecorderClient_SetGrabberPropertyValueCompleted(object sender, ISetGrabberPropertyValueCompletedEventArgs e)
        {
            // The UserState echoed by the client marks this presenter's own writes and carries the
            // grabber name and the written value.
            if (e.UserState is ArduinoSetPropertyRequest)
            {
                ArduinoSetPropertyRequest request = (ArduinoSetPropertyRequest)e.UserState;
                
                lock (_lock)
                {
                    _models[request.Name].Update(request);
                }
            }
        }

        private void RecorderClient_GetGrabberPropertyValuesCompleted(object sender, IGetGrabberPropertyValuesCompletedEventArgs e)
        {
            // This check runs under the lock, so it does not race with ProcessCatalogEntry adding
            // entries.
            bool known;
            lock (_lock)
            {
                known = _models.ContainsKey(e.GrabberName);
            }
            if (known)
            {
                // An ArduinoInitializeRequest state marks the first response after discovery; a
                // read started by RequestProperties carries no state and takes the else branch.
                if (e.UserState is ArduinoInitializeRequest)
                {
                    lock (_lock)
                    {
                        // The model type is chosen from the property values; a null result leaves
                        // the placeholder in the dictionary, so messages for this grabber keep
                        // going to it.
                        IArduinoModel model = ModelProvider.Get(e.PropertyValues);
                        if (model != null)
                        {
                            model.Name = e.GrabberName;
                            model.Presenter = this;
                            _models[e.GrabberName] = model;
                            
                            View.Add(model);
                            
                            // The new model is seeded with the same values that selected it, then
                            // given the current outgoing catalog entries.
                            model.Update(e.PropertyValues);

                            model.OutgoingStreams(Application.StreamsManager.Catalog.Where(
                                                      x => x.Direction == CatalogEntryDirection.Outgoing).ToList());
                        }
                    }
                }
                else
                {
                    lock (_lock)
                    {
                        _models[e.GrabberName].Update(e.PropertyValues);
                    }
                }
            }
        }

        public ArduinoPresenter(ArduinoTab view, IApplication application, ITabPresenter dockedPresenter) :
            this(view, application)
        {
            // DockedPresenter is set only after the chained constructor has already made all
            // subscriptions and requests.
            this.DockedPresenter = dockedPresenter;

        }

        private void SubscribeToStreams()
        {
            foreach (ICatalogEntry entry in Application.StreamsManager.Catalog)
            {
                ProcessCatalogEntry(entry);
            }
        }

        private void OnCatalogEntryAdded(object sender, ICatalogEntryAddedEventArgs e)
        {
            ProcessCatalogEntry(e.Entry);
        }

        public void OnCatalogChanged(object sender, EventArgs e)
        {
            // The outgoing-entry list is rebuilt with ToList for each model, so every model holds
            // its own list.
            lock (_lock)
            {
                foreach (KeyValuePair<string, IArduinoModel> pair in _models)
                {
                    pair.Value.OutgoingStreams(Application.StreamsManager.Catalog.Where(
                                                   x => x.Direction == CatalogEntryDirection.Outgoing).ToList());
                }
            }
        }

        private void ProcessCatalogEntry(ICatalogEntry entry)
        {
            // Only grabbers whose type equals "Arduino" exactly (case-sensitive) count; an entry
            // without one is neither modeled nor subscribed.
            var grabbers = entry.Grabbers.Where(x => x.GrabberType.Equals("Arduino"));
            if (grabbers.Any())
            {
                lock(_lock)
                { 
                    foreach (ICatalogEntryGrabber grabber in grabbers)
                    {
                        // A name that is already present, as a placeholder or a real model, is
                        // skipped, so several entries listing one grabber lead to a single
                        // initialization request.
                        if (!_models.ContainsKey(grabber.Name))
                        {
                            _models.Add(grabber.Name, new DummyModel());
                            RequestModel(grabber.Name, grabber.GrabberType);
                        }
                    }
                }

                // Subscribing happens outside the lock; when the subscription is null, messages
                // from this entry are not received here.
                IStreamSubscription subscription = Application.StreamsManager.Subscribe(this, entry);
                if (subscription != null)
                {
                    subscription.MessageReceived += OnMessageReceived;
                }
            }
        }

        private void OnMessageReceived(object sender, IMessageReceivedEventArgs e)
        {
            // A message is matched to a model when its SourceId equals the grabber name; empty ids
            // and unknown names are dropped.
            if (!string.IsNullOrEmpty(e.Message.SourceId))
            {
                lock (_lock)
                {
                    if (_models.ContainsKey(e.Message.SourceId))
                    {
                        _models[e.Message.SourceId].Process(e.Message);
                    }
                }
            }
        }

        public void RequestModel(string name, string type)
        {
            // The ArduinoInitializeRequest state makes the completion handler build a model
            // instead of updating one.
            Application.RecorderClient.GetGrabberPropertyValuesAsync(name, new ArduinoInitializeRequest() { Name = name, Type = type });
        }

        public void SetProperty(string grabber, string property, object value)
        {
            // The request object comes back on completion so the named model can apply the written
            // value.
            Application.RecorderClient.SetGrabberPropertyValueAsync(grabber, property, value, new ArduinoSetPropertyRequest() { Name = grabber, Property = property, Value = value });
        }

        public void RequestProperties(string name)
        {
            // Because no user state is passed, the completion updates the existing model.
            Application.RecorderClient.GetGrabberPropertyValuesAsync(name);
        }
    }

    /// <summary>
    /// Marker state that identifies the first property read of a grabber.
    /// </summary>
    public class ArduinoInitializeRequest
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// Echoed state of a property write, passed whole to the model once the write completes.
    /// </summary>
    public class ArduinoSetPropertyRequest
    {
        public string Name { get; set; }
        public string Property { get; set; }
        public object Value { get; set; }
    }
}
