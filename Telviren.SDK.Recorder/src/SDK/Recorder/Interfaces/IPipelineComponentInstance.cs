namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// A component of the running pipeline and the plug-in that it is made from.
	/// </summary>
	public interface IPipelineComponentInstance
	{
		string Name { get; }

		string ComponentPluginName { get; }
	}
}
