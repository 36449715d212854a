/*
 * Socket roles for a ZeroMQ connection; REQ is zero, the default.
 */
namespace Telviren.SDK.Networking.ZeroMQ
{
	public enum SocketType
	{
		REQ,
		SUB,
		PUB
	}
}
