namespace Telviren.SDK.Views.RenderStrategies.Events
{
    using Telviren.SDK.Interfaces.Events;
    

    /// <summary>
    /// A class holding informations about a changed field of view.
    /// </summary>
    public class FieldOfViewChangedEvent : IFieldOfViewChangedEventArgs
    {

        #region Public Properties

        /// <summary>
        /// The changed field of view.
        /// </summary>
        public double FOV { get; set; }

        #endregion Public Properties

    }

}
