/*
 * Protocol-buffer message contracts for a recorder pipeline. One set describes each component by
 * type name, integer id and property list. The other set describes the visual layout: grabbers and
 * components with a location and size, plus the connections between connectors. The types that
 * hold lists create them empty in their constructors, so a new instance never starts with a null
 * list.
 */
using System.Collections.Generic;
using Telviren.Recorder.ControlMessages;
using ProtoBuf;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    [ProtoContract]
    public class LayoutPipelineComponentCollection
    {
        [ProtoMember(1)]
        public List<LayoutPipelineComponent> Components { get; set; }


        public LayoutPipelineComponentCollection()
        {
            Components = new List<LayoutPipelineComponent>();
        }
    }

    [ProtoContract]
    public class LayoutPipelineComponent
    {
        [ProtoMember(1)]
        public string ComponentType { get; set; }



        /// <summary>
        /// Field 2 is written in the default wire format and has "Properties" as its schema name.
        /// </summary>
        [ProtoMember(2, Name = "Properties", DataFormat = DataFormat.Default)]
        public List<Property> Properties { get; set; }

        [ProtoMember(3)]
        public int Id { get; set; }



        public LayoutPipelineComponent()
        {
            Properties = new List<Property>();
        }
    }

    [ProtoContract]
    public class Point
    {
        [ProtoMember(1)]
        public double X { get; set; }

        [ProtoMember(2)]
        public double Y { get; set; }

    }

    [ProtoContract]
    public class Size
    {
        [ProtoMember(1)]
        public double Width { get; set; }

        [ProtoMember(2)]
        public double Height { get; set; }

    }

    [ProtoContract]
    public class PipelineLayout
    {
        /// <summary>
        /// On the wire, fields are identified by tag numbers 1 to 4, not by property names, so
        /// renumbering them breaks data that was already stored.
        /// </summary>
        [ProtoMember(1)] public List<GrabberLayout> Grabbers { get; set; }
        [ProtoMember(2)] public List<PipelineComponentLayout> Components { get; set; }
        [ProtoMember(3)] public List<ConnectionLayout> Connections { get; set; }
        [ProtoMember(4)] public List<GrabberConnectionLayout> GrabberConnections { get; set; }


        public PipelineLayout()
        {
            Grabbers = new List<GrabberLayout>();
            Components = new List<PipelineComponentLayout>();
            Connections = new List<ConnectionLayout>();
            GrabberConnections = new List<GrabberConnectionLayout>();
        }
    }

    [ProtoContract]
    public class ConnectionLayout
    {
        [ProtoMember(1)]
        public int SourceConnector { get; set; }

        [ProtoMember(2)]
        public int SinkConnector { get; set; }

    }

    /// <summary>
    /// Like ConnectionLayout, but it also records which grabber, by name, and which component, by
    /// id, the connection belongs to.
    /// </summary>
    [ProtoContract]
    public class GrabberConnectionLayout
    {
        [ProtoMember(1)]
        public int SourceConnector { get; set; }

        [ProtoMember(2)]
        public int SinkConnector { get; set; }

        [ProtoMember(3)]
        public string GrabberName { get; set; }

        [ProtoMember(4)]
        public int ComponentId { get; set; }
    }

    [ProtoContract]
	public class GrabberLayout
	{
		[ProtoMember(1)] public string Name { get; set; }

		/// <summary>
		/// Location and Size are nested messages; they stay null when they are absent from the
		/// data.
		/// </summary>
		[ProtoMember(2)] public Point Location { get; set; }
		[ProtoMember(3)] public Size Size { get; set; }
	}

	[ProtoContract]
	public class PipelineComponentLayout
	{
        [ProtoMember(1)] public int Id { get; set; }
		[ProtoMember(2)] public Point Location { get; set; }
		[ProtoMember(3)] public Size Size { get; set; }

        /// <summary>
        /// Being an int, ParentId reads as 0 when the field was never written.
        /// </summary>
        [ProtoMember(4)] public int ParentId { get; set; }

	}
}
