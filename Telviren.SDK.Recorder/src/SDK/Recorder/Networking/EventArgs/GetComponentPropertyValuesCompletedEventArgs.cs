/*
 * Turns a component property values response into event arguments. It keeps the component name and
 * a dictionary from each property key to its deserialized values. Each raw wire value passes
 * through PropertyValueDeserializer before it reaches handlers. The base is built with no error
 * and not cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.Recorder.ControlMessages;
using Telviren.SDK.Recorder.Data;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    internal class GetComponentPropertyValuesCompletedEventArgs : AsyncCompletedEventArgs, IGetComponentPropertyValuesCompletedEventArgs
    {
        public Dictionary<string, List<object>> PropertyValues { get { return _values; } }
        public string ComponentName { get; private set; }

        /// <summary>
        /// Backing store that PropertyValues returns as the same instance, so changes made through
        /// either are visible through both.
        /// </summary>
        public Dictionary<string, List<object>> _values = new Dictionary<string, List<object>>();

        public GetComponentPropertyValuesCompletedEventArgs(ResponseBase response, object userState)
            : base(null, false, userState)
        {
            // A null response or inner response leaves ComponentName null and the dictionary
            // empty, not null.
            if (response != null && response.GetComponentPropertyValuesResponse != null)
            {
                ComponentName = response.GetComponentPropertyValuesResponse.ComponentName;

                foreach (var property in response.GetComponentPropertyValuesResponse.Properties)
                {
                    // The indexer assignment means a repeated key overwrites the earlier entry, so
                    // the last property with that key wins.
                    _values[property.Key] = property.Values.Select(x => PropertyValueDeserializer.Deserialize(x)).ToList();
                }
            }
        }

        bool Interfaces.IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception Interfaces.IAsyncCompletedEventArgs.Error { get { return Error; } }

        object Interfaces.IAsyncCompletedEventArgs.UserState { get { return UserState; } }

    }
}
