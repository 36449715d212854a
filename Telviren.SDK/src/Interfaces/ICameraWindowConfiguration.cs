using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// The camera windows of one camera server.
    /// </summary>
    public interface ICameraWindowConfiguration
    {
        /// <summary>
        /// The windows in file order.
        /// </summary>
        IEnumerable<ICameraWindow> CameraWindowCollection { get; }
    }
}
