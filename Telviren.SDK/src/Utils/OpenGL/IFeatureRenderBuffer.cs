/*
 * Render buffer for one feature, exposing the feature and its numeric id alongside position,
 * attitude and the proxy flag.
 */
using System;
using Telviren.SDK.Interfaces;


namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// Feature render buffer interface.
    /// 
    /// </summary>
    public interface IFeatureRenderBuffer : IRenderBuffer, IHaveLatitudeLongitudeAltitudeYawPitchRoll, IHaveProxy
    {
        IFeature Feature { get; }
        UInt32 FeatureId { get; }
    }
}
