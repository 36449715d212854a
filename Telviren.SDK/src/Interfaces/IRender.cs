using System;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Something that draws itself into the current GL context.
    /// </summary>
    public interface IRender : IDisposable
    {
        /// <summary>
        /// Draws into the current context.
        /// </summary>
        void Render();
    }
}
