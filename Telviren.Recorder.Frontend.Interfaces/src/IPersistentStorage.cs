/*
 * Key-value store with an untyped indexer and a typed TryGet lookup.
 */
namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface IPersistentStorage
	{
		bool TryGet<T>(string key, out T value);
		object this[string key] { get; set; }
	}
}
