// Stand-in for NetMQ 3.x: loads the served NetMQ 4 (embedded in this assembly together with the
// assemblies it needs, see NetMQ.csproj) and calls it through reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace NetMQ
{
    internal static class NetMQ4
    {
        private static readonly Dictionary<string, Assembly> Loaded = new Dictionary<string, Assembly>();
        private static readonly Assembly Library;
        private static readonly MethodInfo SendFrame;
        private static readonly MethodInfo ReceiveFrameBytes;
        private static readonly MethodInfo PollMethod;
        private static readonly PropertyInfo OptionsProperty;
        private static readonly object PollInEvent;

        static NetMQ4()
        {
            AppDomain.CurrentDomain.AssemblyResolve += Resolve;
            Library = LoadEmbedded("NetMQ");
            SendFrame = Type("OutgoingSocketExtensions").GetMethod("SendFrame", new[] { Type("IOutgoingSocket"), typeof(byte[]), typeof(bool) });
            ReceiveFrameBytes = Type("ReceivingSocketExtensions").GetMethod("ReceiveFrameBytes", new[] { Type("IReceivingSocket"), typeof(bool).MakeByRefType() });
            PollInEvent = Enum.Parse(Type("PollEvents"), "PollIn");
            PollMethod = Type("NetMQSocket").GetMethod("Poll", new[] { Type("PollEvents"), typeof(TimeSpan) });
            OptionsProperty = Type("NetMQSocket").GetProperty("Options");
        }

        private static Type Type(string name)
        {
            return Library.GetType("NetMQ." + name, true);
        }

        /// <summary>Creates a NetMQ 4 socket of NetMQ.Sockets, e.g. "RequestSocket".</summary>
        internal static object CreateSocket(string kind)
        {
            // The sockets' constructors take an optional address to bind or connect to.
            return Invoke(() => Activator.CreateInstance(Type("Sockets." + kind), new object[] { null }));
        }

        internal static void Call(object socket, string method, object argument)
        {
            Invoke(() => socket.GetType().InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, socket, new[] { argument }));
        }

        internal static void Send(object socket, byte[] message, bool more)
        {
            Invoke(() => SendFrame.Invoke(null, new object[] { socket, message, more }));
        }

        internal static byte[] Receive(object socket, out bool more)
        {
            var arguments = new object[] { socket, false };
            var frame = (byte[])Invoke(() => ReceiveFrameBytes.Invoke(null, arguments));
            more = (bool)arguments[1];
            return frame;
        }

        internal static bool PollIn(object socket, TimeSpan timeout)
        {
            var events = Invoke(() => PollMethod.Invoke(socket, new[] { PollInEvent, timeout }));
            return (Convert.ToInt32(events) & Convert.ToInt32(PollInEvent)) != 0;
        }

        internal static object Options(object socket)
        {
            return OptionsProperty.GetValue(socket, null);
        }

        /// <summary>Throws what NetMQ 4 threw rather than the reflection wrapper.</summary>
        private static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            var name = new AssemblyName(args.Name);
            // This stand-in is the NetMQ without a public key; only NetMQ 4 is signed.
            var token = name.GetPublicKeyToken();
            if (name.Name == "NetMQ" && (token == null || token.Length == 0))
            {
                return null;
            }
            return LoadEmbedded(name.Name);
        }

        private static Assembly LoadEmbedded(string name)
        {
            lock (Loaded)
            {
                Assembly assembly;
                if (!Loaded.TryGetValue(name, out assembly))
                {
                    using (var stream = typeof(NetMQ4).Assembly.GetManifestResourceStream("netmq4/" + name + ".dll"))
                    {
                        if (stream == null)
                        {
                            return null;
                        }
                        var bytes = new MemoryStream();
                        stream.CopyTo(bytes);
                        assembly = Assembly.Load(bytes.ToArray());
                    }
                    Loaded[name] = assembly;
                }
                return assembly;
            }
        }
    }
}
