using System;

namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// Completion of an asynchronous request: UserState is what the caller passed with the request.
	/// </summary>
	public interface IAsyncCompletedEventArgs
	{
		bool Cancelled { get; }

		Exception Error { get; }

		object UserState { get; }
	}
}
