/*
 * Layer renderer that also knows camera properties, picks features at screen pixel positions and
 * raises LayerRendererChangedEvent.
 */
using System;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Utils.OpenGL
{
    public interface ILayerRenderer : IRenderBuffer, IHaveLatitudeLongitudeAltitudeYawPitchRoll, IHaveProxy, IHaveCameraProperties
    {
        void Init();

        void SelectFeatureInScreen(Int32 x, Int32 y);

        event LayerRendererChangedEventHandler LayerRendererChangedEvent;
    }
}
