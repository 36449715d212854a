/*
 * Render buffer for a whole layer: features are added, removed, looked up by 32-bit id, and
 * individually marked invalid; the layer's editable, visible and selectable states are read-only
 * here.
 */
namespace Telviren.SDK.Utils.OpenGL
{
    using System;

    using Telviren.SDK.Interfaces;

    public interface ILayerRenderBuffer : IRenderBuffer, IHaveLatitudeLongitudeAltitudeYawPitchRoll, IHaveProxy
    {
        void SetInvalid(IFeature feature, bool value);

        void AddFeature(IFeature feature);

        void RemoveFeature(IFeature feature);

        IFeature GetFeature(UInt32 featureId);

        ILayer Layer { get; }

        UInt32 LayerId { get; }

        bool Editable { get; }

        bool Visible { get; }

        bool Selectable { get; }
    }
}
