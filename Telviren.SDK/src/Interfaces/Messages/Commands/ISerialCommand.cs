/*
 * Command whose payload is a raw byte buffer.
 */
using System;

namespace Telviren.SDK.Interfaces.Messages.Commands
{
    public interface ISerialCommand : ICommand
    {
        byte[] Buffer { get; }
    }
}
