using System.Collections.Generic;
using Messages = Telviren.Recorder.ControlMessages;

namespace Telviren.SDK.Recorder.Data.Pipeline
{
	/// <summary>
	/// A pipeline put together in code: its grabbers, and the recording of their data through
	/// components and the connections between them.
	/// </summary>
	public class PipelineDefinition
	{
		public PipelineDefinition(string recordingName)
		{
			RecordingName = recordingName;
			Grabbers = new List<Messages.GrabberDefinition>();
			Components = new List<Messages.PipelineComponentDefinition>();
			Connections = new List<Messages.PipelineComponentConnection>();
		}

		public string RecordingName { get; set; }

		public List<Messages.GrabberDefinition> Grabbers { get; private set; }

		public List<Messages.PipelineComponentDefinition> Components { get; private set; }

		public List<Messages.PipelineComponentConnection> Connections { get; private set; }

		/// <summary>The pipeline as the recorder takes it in a SET_PIPELINE request.</summary>
		public Messages.Pipeline ToProtobuf()
		{
			var settings = new Messages.RecordingSettings { Name = RecordingName };
			settings.PipelineComponents.AddRange(Components);
			settings.PipelineComponentConnections.AddRange(Connections);
			var pipeline = new Messages.Pipeline { RecordingSettings = settings };
			pipeline.Grabbers.AddRange(Grabbers);
			return pipeline;
		}
	}
}
