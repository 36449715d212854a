using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// A pipeline component plug-in of the recorder: whether it receives and sends data, and the
	/// properties that its components take.
	/// </summary>
	public interface IPipelineComponentPlugin
	{
		string Name { get; }

		string DisplayName { get; }

		bool IsReceiving { get; }

		bool IsSending { get; }

		List<IProperty> Properties { get; }

		/// <summary>The plug-in's icon, a PNG, or null.</summary>
		byte[] ImageData { get; }
	}
}
