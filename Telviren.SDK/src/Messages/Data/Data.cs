using System;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Interfaces.Messages.Types;
using Telviren.SDK.Interfaces.Messages.Attributes;
using System.Collections.Generic;

namespace Telviren.SDK.Messages.Data
{
    /// <summary>
    /// Abstract base type for all messages containing data.
    /// </summary>
    public abstract class Data : IData {

        /// <summary>
        /// Id of Data. Can contain a unique identification of this Data-object.If you read from a stream, this Id can be used to find update messages for this object.
        /// </summary>
        public string DataId { get; set; }

        /// <summary>
        /// TimeBase for calculating Timestamps.
        /// </summary>
        public IRational TimeBase { get; protected set; }

        /// <summary>
        /// Coordinates for this Data-Object.
        /// </summary>
        public IList<ICoordinate> Coordinates { get; protected set; }

        /// <summary>
        /// Optional Attributes for Data (i.e. Metadata).
        /// </summary>
        public IList<IAttribute> Attributes { get; protected set; }

        /// <summary>
        /// Id's for streams this Message is assigned to.
        /// </summary>
        public IList<string> StreamIndices { get; protected set; }

		/// <summary>
		/// Creates a Instance of the Type Data.
		/// </summary>
		public Data()
		{
			// All lists start empty, so the factories can add items without null checks.
			Coordinates = new List<ICoordinate>();
			StreamIndices = new List<string>();
			Attributes = new List<IAttribute>();
		}
	}
}
