/*
 * Carries the result of a catalog request to event handlers. The catalog entries passed in are
 * stored as Result. The base class is built with no error and not cancelled. The explicit
 * interface members forward the base Cancelled, Error and UserState, so callers holding the SDK
 * interface read the same values.
 */
using System.Collections.Generic;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using System.ComponentModel;
using System;
using Telviren.SDK.Recorder.Interfaces; 
using Telviren.Recorder.ControlMessages;
using Telviren.SDK.Recorder.Data;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    public class GetCatalogCompletedEventArgs : AsyncCompletedEventArgs, Interfaces.EventArgs.IGetCatalogCompletedEventArgs
    {
        public IEnumerable<ICatalogEntry> Result { get; private set; }

        public GetCatalogCompletedEventArgs(IEnumerable<ICatalogEntry> result, object userState)
            : base(null, false, userState)
        {
            Result = result;
        }

        /// <summary>
        /// Convenience form that leaves UserState null.
        /// </summary>
        public GetCatalogCompletedEventArgs(IEnumerable<ICatalogEntry> result)
            : this(result, null)
        {
        }

        bool Interfaces.IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception Interfaces.IAsyncCompletedEventArgs.Error { get { return Error; } }

        object Interfaces.IAsyncCompletedEventArgs.UserState { get { return UserState; } }

    }
}
