using System;
using System.Windows.Forms;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Delegate to handle the scroll event.
    /// Should be implemented in Pre-Process Events, like OnMouseWheel. And gets the 
    /// Telviren.SDK.Interfaces.RenderMode.Single
    /// </summary>
    public delegate void MouseScrollDownHandler(object sender, MouseEventArgs e);


    /// <summary>
    /// Interface which adds Layermanagement to the base WindowRenderImageUpload
    /// Provides functionality to change the point of a view, to create layer and to add renderaware data.
    /// </summary>
    public interface IWindowLayerRendererImageUpload : IWindowRendererImageUpload, IHaveLatitudeLongitudeAltitudeYawPitchRoll, ICoordinateProviderObservable, IViewChangesObservableProvider
    {
        /// <summary>
        ///  All visible Layers in View. These Layers has to implement the ILayerRenderer interface 
        ///  to set a renderer for the layer
        /// </summary>
        ILayerCollection Layers { get; }
    }
}
