namespace Telviren.SDK.Interfaces.Events
{
    /// <summary>
    /// Event delegate for indicating Field-Of-View has changed.
    /// </summary>
    public delegate void FieldOfViewChangedEventHandler(object sender, IFieldOfViewChangedEventArgs args);

    /// <summary>
    /// FieldOfViewChangedEventArgs interface.
    /// 
    /// The Field-Of-View can dynamically change for various reasons. This event
    /// will be thrown from the Telviren.SDK.Interfaces.IMask, when it's Field-Of-View
    /// property changes for any other reason than the no-op of setting the Field-Of-View
    /// to the same value it already has.
    /// 
    /// Some of the reasons that the Field-Of-View could change include camera zooming
    /// and changing render modes.
    /// </summary>
    public interface IFieldOfViewChangedEventArgs
    {
        ///<summary>
        /// gets or sets Double that represents the new field of view.
        /// </summary>
        /// <value>The fo v.</value>
        double FOV { get; set; }
    }
}
