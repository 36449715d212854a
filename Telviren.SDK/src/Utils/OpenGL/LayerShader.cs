namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// The shader programs LayerShaders loads: DEFAULT draws coordinates as they are, WGS84 places
    /// longitude, latitude and altitude around the camera.
    /// </summary>
    public enum LayerShader
    {
        DEFAULT,
        WGS84
    }

    /// <summary>
    /// Raised by a layer renderer when its layers or position changed.
    /// </summary>
    public delegate void LayerRendererChangedEventHandler(ILayerRenderer layerRenderer);
}
