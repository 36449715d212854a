namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// Direction of an output catalog entry; the values are those of the recorder's
	/// OutputCatalogEntry.DirectionEnum, which is cast to this.
	/// </summary>
	public enum CatalogEntryDirection
	{
		Incoming = 0,
		Outgoing = 1
	}
}
