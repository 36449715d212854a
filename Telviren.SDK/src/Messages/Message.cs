namespace Telviren.SDK.Messages
{
    #region using directives

    using System.Collections.Generic;

    using Telviren.SDK.Interfaces.Messages;
    using Telviren.SDK.Interfaces.Messages.Commands;
    using Telviren.SDK.Interfaces.Messages.Coordinates;
    using Telviren.SDK.Interfaces.Messages.Data;
    using Telviren.SDK.Interfaces.Messages.Events;
    using Telviren.SDK.Interfaces.Messages.Sensors;
    using Telviren.SDK.Interfaces.Messages.SystemInfo;

    #endregion

    /// <summary>
    /// Container for everything one source emits at once. Every collection starts empty and is
    /// never null after construction.
    /// </summary>
    public class Message : IMessage
    {
        /// <summary>
        /// The source id defaults to an empty string.
        /// </summary>
        public Message()
            : this(string.Empty)
        {
        }

        public Message(string sourceId)
        {
            this.SourceId = sourceId;
            this.Coordinates = new List<ICoordinate>();
            this.SystemInfoCollection = new List<ISystemInfo>();
            this.Commands = new List<ICommand>();
            this.Data = new List<IData>();
            this.Events = new List<IEvent>();
            this.Sensors = new List<ISensor>();
        }

        #region Implementation of IBaseType

        /// <summary>
        /// May hold null entries when events were converted from an unsupported wire type.
        /// </summary>
        public IList<IEvent> Events { get; private set; }

        #endregion

        #region Implementation of INamed

        /// <summary>
        /// Gets the source id.
        /// </summary>
        /// <value>
        /// The source id.
        /// </value>
        public string SourceId { get; private set; }

        #endregion

        #region Implementation of ICoordinated

        /// <summary>
        /// Gets the coordinates.
        /// </summary>
        /// <value>
        /// The coordinates.
        /// </value>
        public IList<ICoordinate> Coordinates { get; private set; }

        #endregion

        #region Implementation of ISystemDiagnostics

        /// <summary>
        /// Gets the system info collection.
        /// </summary>
        /// <value>
        /// The system info collection.
        /// </value>
        public IList<ISystemInfo> SystemInfoCollection { get; private set; }

        #endregion

        #region Implementation of IControllable

        /// <summary>
        /// Gets the commands.
        /// </summary>
        /// <value>
        /// The commands.
        /// </value>
        public IList<ICommand> Commands { get; private set; }

        #endregion

        #region Implementation of IDataCarrier

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public IList<IData> Data { get; private set; }

        #endregion

        #region Implementation of ISensorCarrier

        /// <summary>
        /// Sensor entries are added without a null check during conversion.
        /// </summary>
        public IList<ISensor> Sensors { get; private set; }

        #endregion

    }
}
