/*
 * Holds system status: a nullable CPU usage figure and a list of disk space entries.
 */
using Telviren.SDK.Interfaces.Messages.SystemInfo;
using System.Collections;
using System.Collections.Generic;

namespace Telviren.SDK.Messages.SystemInfo
{
    public class SystemInfo : ISystemInfo
    {
        #region Members
        #region Public

        #region Properties

        public float? CpuUsage { get; internal set; }

        #endregion

        /// <summary>
        /// Returns the backing list itself, not a copy, so callers add entries straight into it. It
        /// is never null, because the field is initialized and never reassigned.
        /// </summary>
        public IList<IDiskSpaceInfo> DiskSpaceInfoCollection { get { return this._diskSpaceInfoCollection; } }

        #endregion
        #region Private

        #region Fields
        private List<IDiskSpaceInfo> _diskSpaceInfoCollection = new List<IDiskSpaceInfo>();
        #endregion
        #endregion
        #endregion
    }
}
