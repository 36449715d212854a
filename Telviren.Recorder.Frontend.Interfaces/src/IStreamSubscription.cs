/*
 * Incoming-stream subscription that raises Initialized and MessageReceived, keeps the subscriber
 * object given to IStreamsManager, and can end itself through Unsubscribe.
 */
using System;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Interfaces
{
	/// <summary>
	///   A stream subscription for incoming messages.
	/// </summary>
	public interface IStreamSubscription
	{
		event EventHandler Initialized;
		event GenericEventHandler<IMessageReceivedEventArgs> MessageReceived;

		void Unsubscribe();

		object Subscriber { get; }
	}
}
