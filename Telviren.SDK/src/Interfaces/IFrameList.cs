using System;
using System.Collections.Generic;
using Telviren.SDK.Data.Entities;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// The frames of a recording, in order.
    /// </summary>
    public interface IFrameList : IEnumerable<Frame>, IDisposable
    {
        int Count { get; }
    }
}
