/*
 * Runs every socket operation on one worker thread, taking queued actions in order. Connect
 * records the address and queues the creation and connection of a fresh request socket. Each
 * request sends, then polls in one-second steps until a reply arrives or the timeout, raised to at
 * least 20 seconds, runs out. A reply goes to the callback. A timeout disposes and clears the
 * socket and raises Aborted, so later requests are dropped until Connect runs again.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using NetMQ;

namespace Telviren.SDK.Recorder.Networking
{
	internal class NetMQRequestReplyClient : IDisposable
	{
		public class MessageReceivedEventArgs : System.EventArgs
		{
			public byte[] Message { get; private set; }

			public MessageReceivedEventArgs(byte[] message)
			{
				Message = message;
			}
		}

		public event EventHandler<MessageReceivedEventArgs> MessageReceived;
		public event EventHandler Aborted;

		/// <summary>
		/// Actions run in the order they were added, so a request queued after Connect uses the
		/// socket that Connect creates.
		/// </summary>
		private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
		private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
		/// <summary>
		/// The worker checks this between actions. Dispose clears it and cancels the token so that
		/// a waiting Take returns.
		/// </summary>
		private bool _running = true;
		private string _address;
		private readonly Thread _worker;
		private NetMQContext _context;
		private NetMQSocket _socket;

		public NetMQRequestReplyClient()
		{
			_worker = new Thread(DoWork);
			_worker.Start();
		}

		private void DoWork()
		{
			_context = NetMQContext.Create();

			try
			{
				while (_running)
				{
					try
					{
						// When Dispose cancels the token, Take throws OperationCanceledException.
						// The loop then sees _running false and exits.
						var item = _queue.Take(_tokenSource.Token);
						item();
					}
					catch (OperationCanceledException)
					{
					}
					catch (Exception)
					{
						// A failing action must not end the worker; later actions still run.
					}
				}
			}
			finally
			{
				// Socket and context are disposed here on the worker thread, which is the only
				// thread that creates or uses them.
				if (_socket != null)
				{
					_socket.Dispose();
				}
				_context.Dispose();
			}
		}

		public void Connect(string address)
		{
			_address = address;
			_queue.Add(() =>
			{
				CreateSocket();
				Connect();
			});
		}

		private void Connect()
		{
			try
			{
				_socket.Connect(_address);
			}
			catch (Exception)
			{
				// An address that cannot be connected to leaves no socket, so requests are dropped
				// instead of waiting forever on a request socket without a peer.
				_socket.Dispose();
				_socket = null;
			}
		}

		private void CreateSocket()
		{
			if (_socket != null)
			{
				_socket.Dispose();
			}
            
            _socket = _context.CreateRequestSocket();
            // A zero linger lets disposal after a timeout close at once instead of holding the
            // unanswered request.
            _socket.Options.Linger = TimeSpan.Zero;
		}

		public void SendRequestAndReceiveReply(byte[] message, ZeroMQClientBase.ReceiveHandler callback, TimeSpan timeout, object tag)
		{
			_queue.Add(() => SendRequestAndReceiveReplyInternal(message, callback, timeout, tag));
		}

		private void SendRequestAndReceiveReplyInternal(byte[] message, ZeroMQClientBase.ReceiveHandler callback, TimeSpan timeout, object tag)
		{
            // For example, a 5-second timeout becomes 20 seconds, while a 30-second one stays 30.
            if (timeout < TimeSpan.FromSeconds(20))
            {
                timeout = TimeSpan.FromSeconds(20);
            }

			// With no socket, before Connect, after a failed connect or after an abort, the request
			// is dropped and the callback never runs.
			if (_socket != null)
			{
			    _socket.Send(message);

                byte[] reply = null;
                // Poll raises ReceiveReady before it returns true, so reply is already filled in
                // when the callback runs.
                EventHandler<NetMQSocketEventArgs> receiveHandler = (s, a) => reply = Receive(a);
                _socket.ReceiveReady += receiveHandler;
			    try
			    {
			        DateTime startWaiting = DateTime.Now;
			        while (DateTime.Now - startWaiting < timeout)
			        {
                        bool success = _socket.Poll(TimeSpan.FromSeconds(1));

			            if (success)
			            {
			                callback(reply);
			                return;
			            }
			        }

			        // Reached only when no poll succeeded before the timeout. The socket is
			        // disposed and set to null here.
			        RaiseAborted();
			    }
			    finally
			    {
			        // After an abort the socket is null and already disposed, so the handler is
			        // only detached after a reply.
			        if (_socket != null)
			        {
			            _socket.ReceiveReady -= receiveHandler;
			        }
			    }
			}
		}

	    private void RaiseAborted()
	    {
            _socket.Dispose();
            _socket = null;
	        var handler = Aborted;
	        if (handler != null)
	        {
	            handler(this, System.EventArgs.Empty);
	        }
	    }

	    private byte[] Receive(NetMQSocketEventArgs a)
	    {
	        return a.Socket.Receive();
	    }

		public void Dispose()
		{
			_running = false;
			_tokenSource.Cancel(false);
			// Blocks until the worker has left its loop and disposed the socket and context.
			_worker.Join();
		}
	}
}
