/*
 * Composes parts and gets or injects instances by their class type.
 */
namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface ICompositionManager
	{
		void ComposeParts(params object[] parts);
		T GetInstanceOf<T>() where T : class;
		void InjectInstance<T>(T instance) where T : class;
	}
}
