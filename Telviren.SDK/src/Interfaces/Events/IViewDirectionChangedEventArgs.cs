namespace Telviren.SDK.Interfaces.Events
{
    /// <summary>
    /// Event delegate for indicating the view direction has changed.
    /// </summary>
    public delegate void ViewChangedEventHandler(object sender, IViewDirectionChangedEventArgs args);
    
    /// <summary>
    /// ViewDirectionChangedEventArgs interface.
    /// 
    /// Represents the roll, pitch and yaw of the view's point of camera. Since there may 
    /// be many sources of Mouse Movements for various render modes, masks, etc - This event
    /// translates directly from the IMouseMove.MouseMoveEvent by the Render.MouseToViewMapper,
    /// which is added as standard mapper for the Telviren.SDK.Interfaces.IWindowRenderer.
    /// 
    /// So the objects consumers in the realm may choose for themselves how they wish to
    /// interpret the movements of the mouse and actually follow the viewers camera. Mind you,
    /// this class throws events as a direct one to one mapping of the Mouse Movement. Render
    /// modes, the field-of-view etc are excluded at this level.
    /// </summary>
    public interface IViewDirectionChangedEventArgs : IEventArgs
    {
        ///<summary>
        /// Gets or sets the roll.
        /// </summary>
        /// <value>The roll.</value>
        float Roll { get; set; }

        ///<summary>
        /// Gets or sets the pitch.
        /// </summary>
        /// <value>The pitch.</value>
        float Pitch { get; set; }

        ///<summary>
        /// Gets or sets the yaw.
        /// </summary>
        /// <value>The yaw.</value>
        float Yaw { get; set; }
    }
}
