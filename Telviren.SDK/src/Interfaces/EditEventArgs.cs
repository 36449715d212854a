/*
 * Defines event argument types. One carries a message with frame-image and data pairs, and the
 * other carries a completed feature.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.ModelConfiguration.Configuration;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Data;

namespace Telviren.SDK.Interfaces
{
	public class NewMessageFrameImagesEventArgs : EventArgs
	{
		private readonly List<Pair> _pairs = new List<Pair>();

		public IEnumerable<Pair> Pairs { get { return _pairs; } }

		public IMessage Message { get;private set; }

		public NewMessageFrameImagesEventArgs(IMessage message,IEnumerable<Pair> pairs )
		{
			Message = message;
			// Copies the given pairs into the private list, so later changes to the caller's
			// sequence are not reflected in Pairs.
			_pairs.AddRange(pairs);
		}

		public class Pair
		{
			public Pair()
			{
			}

			public IFrameImage FrameImage { get; set; }
			public IData Data { get; set; }
		}
	}


	public class GeometryCompletedEventArgs : EventArgs
	{
		public IFeature Feature { get; private set;}

		public GeometryCompletedEventArgs( IFeature feature)
		{
			Feature = feature;
		}
	}
}
