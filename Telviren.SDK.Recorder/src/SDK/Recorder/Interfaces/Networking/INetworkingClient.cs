namespace Telviren.SDK.Recorder.Interfaces.Networking
{
	/// <summary>
	/// A client that sends to a recorder's socket (see ZeroMQClientFactory).
	/// </summary>
	public interface INetworkingClient
	{
		string Host { get; set; }

		string Port { get; set; }
	}
}
