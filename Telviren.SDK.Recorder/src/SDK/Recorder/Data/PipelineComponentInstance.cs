/*
 * Holds the name of one component in the running pipeline and the name of the plug-in it was made
 * from; ToString returns the component name, so lists show it.
 */
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.SDK.Recorder.Data
{
	/// <summary>
	/// A component of the running pipeline.
	/// </summary>
	public class PipelineComponentInstance : IPipelineComponentInstance
	{
		public string Name { get; private set; }

		public string ComponentPluginName { get; private set; }

		public PipelineComponentInstance(string name, string componentPluginName)
		{
			Name = name;
			ComponentPluginName = componentPluginName;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
