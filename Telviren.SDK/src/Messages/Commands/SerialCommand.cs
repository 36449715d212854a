/*
 * Carries a raw byte buffer as a serial command.
 */
using System;
using Telviren.SDK.Interfaces.Messages.Commands;

namespace Telviren.SDK.Messages.Commands {
    public class SerialCommand : ISerialCommand {
        public SerialCommand(byte [] buffer)
        {
            // A null buffer becomes an empty array, so Buffer is never null; a non-null array is
            // kept by reference.
            if (buffer == null) {
                Buffer = new byte[]{};
            } else {
                Buffer = buffer;
            }
        }

        public byte[] Buffer { get; private set;}
    }
}
