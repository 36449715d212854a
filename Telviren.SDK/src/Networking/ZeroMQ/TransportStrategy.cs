namespace Telviren.SDK.Networking.ZeroMQ
{
	/// <summary>
	/// Transport strategy.
	/// </summary>
	public enum TransportStrategy
    {
        /// <summary>
        /// Unknowns the strategy. Not valid.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Request/Reply strategy. i.e. REQ/REP
        /// </summary>
        RequestReply,

        /// <summary>
        /// Publish/Subscribe strategy. i.e. PUB/SUB/XPUB/XSUB
        /// </summary>
        PublishSubscribe,

        /// <summary>
        /// Router/Dealer strategy. i.e. ROUTER/DEALER
        /// </summary>
        RouterDealer
    }

}
