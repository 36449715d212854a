namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// Decides whether a catalog entry is taken.
	/// </summary>
	public interface ICatalogEntryFilter
	{
		bool Accept(ICatalogEntry entry);
	}
}
