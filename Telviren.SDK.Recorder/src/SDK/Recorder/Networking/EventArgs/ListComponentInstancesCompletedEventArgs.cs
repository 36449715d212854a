/*
 * Maps a list component instances response to SDK pipeline component instances for event handlers.
 * Each wire instance becomes a PipelineComponentInstance built from its name and component name.
 * The base is built with no error and not cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Data;
using Telviren.Recorder.ControlMessages;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    internal class ListComponentInstancesCompletedEventArgs : AsyncCompletedEventArgs, IListComponentInstancesCompletedEventArgs
    {
        public IEnumerable<IPipelineComponentInstance> Result { get; private set; }

        public ListComponentInstancesCompletedEventArgs(ResponseBase response, object userState)
            : base(null, false, userState)
        {
            // If the response, its inner response or its instance list is null, Result stays null
            // rather than becoming an empty sequence.
            if (response != null && response.ListComponentInstancesResponse != null && response.ListComponentInstancesResponse.Instances !=null)
            {
                // ToList runs the mapping once, so repeated enumeration of Result returns the same
                // objects. The Cast exposes them as the interface type.
                Result =
                    response.ListComponentInstancesResponse.Instances.Select(
                        x => new PipelineComponentInstance(x.Name, x.ComponentName)).Cast<IPipelineComponentInstance>().ToList();
            }
        }

        bool Interfaces.IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception Interfaces.IAsyncCompletedEventArgs.Error { get { return Error; } }

        object Interfaces.IAsyncCompletedEventArgs.UserState { get { return UserState; } }

    }
}
