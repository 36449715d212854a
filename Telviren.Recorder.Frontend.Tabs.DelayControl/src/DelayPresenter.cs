/*
 * Loads the delay values of the recorder's delay components for the tab and sends edited values
 * back. A reload starts on connect or when the pipeline reaches Playing. One
 * GetDelaysWithGroupsRequest travels as user state through the component listing and through each
 * per-component property read, and when every listed component has answered, the collected states
 * go to the view. Edits are queued in _updateRequests, one per component name, and a 500 ms timer
 * sends those whose deadline has passed, so a burst of changes reaches the recorder as its last
 * value.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.Enumerations;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Networking.EventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace Telviren.Recorder.Frontend.Tabs.DelayControl
{
    internal class DelayPresenter : TabPresenter<DelayTab>, IDisposable
    {
        private readonly object _lock;

        private readonly Timer _timer;

        /// <summary>
        /// A newer value for the same component replaces the older request and restarts its 1 s
        /// wait. It is touched only under lock (_updateRequests), since the timer runs on another
        /// thread.
        /// </summary>
        private readonly Dictionary<string, SetDelayValueRequest> _updateRequests = new Dictionary<string, SetDelayValueRequest>();

        /// <summary>
        /// Example: a value set at t=0 has a deadline of t=1 s and goes out on the first tick after
        /// that, at most 500 ms later. A new value at t=0.8 s moves the deadline to 1.8 s.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var now = DateTime.Now;
            List<SetDelayValueRequest> requests;
            lock (_updateRequests)
            {
                // Copied with ToList so the loop can remove entries from the dictionary.
                requests = _updateRequests.Values.Where(x => now > x.Deadline).ToList();
                foreach (var request in requests)
                {
                    ExecuteRequest(request);
                    _updateRequests.Remove(request.ComponentName);
                }
            }
        }

        private void ExecuteRequest(SetDelayValueRequest request)
        {
            Application.RecorderClient.SetComponentPropertyValueAsync(request.ComponentName, "Delay", request.DelayValue);
        }
        private void RecorderClient_Connected(object sender, System.EventArgs e)
        {
            ReloadComponents();
        }

        private void RecorderClient_GetComponentPropertyValuesCompleted(object sender, IGetComponentPropertyValuesCompletedEventArgs e)
        {
            // Replies carrying any other user state belong to other requests and are skipped.
            var userState = e.UserState as GetDelaysWithGroupsRequest;
            if (userState == null)
                return;

            // A component missing either Group or Delay, or holding a non-integer value, is
            // skipped and its entry is removed.
            if (!ParseProperty(e.PropertyValues, "Group", out int group) || 
                !ParseProperty(e.PropertyValues, "Delay", out int delay))
                userState.Delays.Remove(e.ComponentName);
            else
                userState.Delays[e.ComponentName] = new DelayState()
                {
                    ComponentName = e.ComponentName,
                    Delay = delay,
                    Group = group
                };

            //wait untill each value has been parsed
            if(userState.Delays.All(x => x.Value != null))
            {
                // Reached once no null placeholder remains, that is, once each listed component
                // was filled in or removed; if all were removed, the view gets an empty set.
                // SetDelayStates only stores the states, so RebuildLayout must follow.
                View.SetDelayStates(userState.Delays.Values);
                View.RebuildLayout();
            }
        }

        /// <summary>
        /// True only when the property exists and its first value is a string holding an integer:
        /// "1500" gives 1500, "1.5" gives false. An empty value list or a first value that is not a
        /// string throws rather than returning false.
        /// </summary>
        private bool ParseProperty(Dictionary<string,List<object>> propertyValues, string property, out int value)
        {
            value = 0;
            return propertyValues.TryGetValue(property, out var values) &&
                int.TryParse((string)values[0], out value);
        }

        /// <summary>
        /// Maps component name to state for one reload; null means that component's values have not
        /// arrived yet.
        /// </summary>
        private class GetDelaysWithGroupsRequest
        {
            public Dictionary<string, DelayState> Delays { get; private set; }

            public GetDelaysWithGroupsRequest()
            {
                Delays = new Dictionary<string, DelayState>();
            }
        }
        private class SetDelayValueRequest
        {
            public DateTime Deadline { get; set; }

            public string ComponentName { get; set; }

            public int DelayValue { get; set; }

            public SetDelayValueRequest(string componentName, int delayValue, TimeSpan timeToWait)
            {
                ComponentName = componentName;
                DelayValue = delayValue;
                Deadline = DateTime.Now + timeToWait;
            }
        }
        public DelayPresenter(DelayTab view, IApplication application) : base(view, application)
        {
            _lock = new object();
            _timer = new System.Timers.Timer();

            _timer.Interval = 500.0;
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();

            Application.RecorderClient.NewPipelineState += RecorderClient_NewPipelineState;
            Application.RecorderClient.ListComponentInstancesCompleted += RecorderClient_ListComponentInstancesCompleted;
            Application.RecorderClient.GetComponentPropertyValuesCompleted += RecorderClient_GetComponentPropertyValuesCompleted;
            Application.RecorderClient.Connected += RecorderClient_Connected;
        }
        public DelayPresenter(DelayTab view, IApplication application, ITabPresenter dockedPresenter) : this(view, application)
        {
            DockedPresenter = dockedPresenter;
        }

        private void RecorderClient_NewPipelineState(object sender, INewPipelineStateEventArgs e)
        {
            if (e.State != PipelineState.Playing)
                return;

            ReloadComponents();
        }

        private void ReloadComponents()
        {
            // A new request per reload, so replies to an earlier reload fill only their own
            // dictionary.
            var request = new GetDelaysWithGroupsRequest();
            Application.RecorderClient.ListComponentInstancesAsync(request);
        }

        private void RecorderClient_ListComponentInstancesCompleted(object sender, IListComponentInstancesCompletedEventArgs e)
        {
            var userState = e.UserState as GetDelaysWithGroupsRequest;
            if (userState == null)
                return;

            foreach (var componentInstance in e.Result)
            {
                if (componentInstance.IsDelayComponent())
                {
                    // The null placeholder marks the component as awaited; Add throws if two
                    // instances share a name. With no delay components, no read is issued and the
                    // view keeps its old states.
                    userState.Delays.Add(componentInstance.Name, null);
                    Application.RecorderClient.GetComponentPropertyValuesAsync(componentInstance.Name, userState);
                }
            }

        }

        /// <summary>
        /// Called from a row's controls: each component gets a write due in 1 s, and the view's
        /// cache is updated at once so a rebuild shows the new value before it is sent.
        /// </summary>
        internal void SetValues(IEnumerable<string> components, int delay)
        {
            lock (_updateRequests)
            {
                foreach (string componentName in components)
                {
                    _updateRequests[componentName] = new SetDelayValueRequest(componentName, delay, TimeSpan.FromSeconds(1));
                    View.SetNewDelay(componentName, delay);
                }
            }
        }

        /// <summary>
        /// Detaches the client handlers attached in the constructor and stops the timer; the view
        /// calls this from its own Dispose.
        /// </summary>
        public void Dispose()
        {
            Application.RecorderClient.NewPipelineState -= RecorderClient_NewPipelineState;
            Application.RecorderClient.ListComponentInstancesCompleted -= RecorderClient_ListComponentInstancesCompleted;
            Application.RecorderClient.GetComponentPropertyValuesCompleted -= RecorderClient_GetComponentPropertyValuesCompleted;
            Application.RecorderClient.Connected -= RecorderClient_Connected;
            _timer.Dispose();
        }
    }
}
