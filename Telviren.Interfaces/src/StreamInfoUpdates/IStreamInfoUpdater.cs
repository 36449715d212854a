using System;
using Telviren.SDK.Data.Entities;

namespace Telviren.Interfaces.StreamInfoUpdates
{
    /// <summary>
    /// Finds and notfies listeners of missing streaminfos.
    /// </summary>
    public interface IStreamInfoUpdater
    {
        /// <summary>
        /// Streaminfo argument
        /// </summary>
        IStreamInfo StreamInfo { get; set; }

        /// <summary>
        /// Function to call for notification
        /// </summary>
        Action<IStreamInfoUpdater> Notify { get; set; }

        /// <summary>
        /// Recording for stream info
        /// </summary>
        Recording Recording { get; set; }

        /// <summary>
        /// Starts notification
        /// </summary>
        void Start();
    }
}
