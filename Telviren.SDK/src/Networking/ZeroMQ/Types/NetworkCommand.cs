/*
 * Wraps one arbitrary object as an ICommand through a Data property set by the constructor.
 */
#region Using Directives

using Telviren.SDK.Interfaces.Commands;

#endregion

namespace Telviren.SDK.Networking.ZeroMQ.Types
{
    internal class NetworkCommand : ICommand
    {
        public NetworkCommand(object data)
        {
            Data = data;
        }

        #region Properties

        public object Data { get; set; }

        #endregion
    }
}
