/*
 * Turns the commands carried in stream messages into NetworkCommand objects and raises them on
 * NewCommandsEvent. The constructor attaches its own handler to the base provider's stream event,
 * so each incoming BaseType has its commands wrapped and passed through NewCommands. Failed casts
 * and listener exceptions are written to the console, and that message is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Commands;
using Telviren.SDK.Interfaces.Networking;
using Telviren.SDK.Networking.Messages;
using Telviren.SDK.Networking.ZeroMQ.Types;
using Telviren.SDK.ProtocolBuffers.Commands;

namespace Telviren.SDK.Networking.ZeroMQ
{
    public class NetworkCommandsProvider : BaseProvider, INetworkCommandProvider
    {
        public event NewCommandsEventHandler NewCommandsEvent;

        public NetworkCommandsProvider()
        {
            // Without this subscription no commands would ever reach NewCommandsEvent.
            this.NetworkStreamMessageEvent += this.NewNetworkStreamMessageEvent;
        }

        /// <summary>
        /// Listeners are not called for an empty batch of commands.
        /// </summary>
        public void NewCommands(object sender, IEnumerable<ICommand> cmds)
        {
            if (NewCommandsEvent != null && cmds.Any())
                NewCommandsEvent(sender, cmds);
        }

        public void NewNetworkStreamMessageEvent(object sender, INetworkStreamMessageArgs message)
        {
            try
            {
                // A message whose payload is not a BaseTypeWrapper throws here and is only logged.
                var baseTypeWrapper = (BaseTypeWrapper) message.Message;
                var type = baseTypeWrapper.BaseType;
                if (type != null)
                {
                    // ToList builds the commands once, so Any and the listeners both see the same
                    // list.
                    NewCommands(sender, type.Commands.Select(x => new NetworkCommand(x)).ToList());
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public void Open(string url)
        {
            // Only the parameterless Open inherited from the base provider opens a connection.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Call Close before Stop
        /// </summary>
        public override void Dispose()
        {
            // Close and Stop only queue states for the worker thread. base.Dispose then queues
            // EXIT and waits for that thread to end.
            this.Close();
            this.Stop();
            base.Dispose();
        }

    }
}
