namespace Telviren.SDK.Views.RenderStrategies.Events
{
    using Telviren.SDK.Interfaces.Events;

    /// <summary>
    /// A class holding informations about the current viewing direction.
    /// </summary>
    public class ViewDirectionChangedEvent : IViewDirectionChangedEventArgs
    {

        #region Public Properties

        /// <summary>
        /// Roll angle.
        /// </summary>
        public float Roll { get; set; }

        /// <summary>
        /// Pitch angle.
        /// </summary>
        public float Pitch { get; set; }

        /// <summary>
        /// Yaw angle.
        /// </summary>
        public float Yaw { get; set; }

        #endregion Public Properties

    }

}
