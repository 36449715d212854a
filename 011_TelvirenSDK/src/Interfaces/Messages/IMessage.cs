using Telviren.SDK.Interfaces.Messages.Data;
using System.Collections.Generic;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Interfaces.Messages
{
    public interface IMessage
    {
        IEnumerable<IData> Data { get; }
		/// <summary>
		/// Adds one data item to the message.
		/// </summary>
		void Add(IData data);
    }
}
