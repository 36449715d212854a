/*
 * Maps each supported RenderMode to one of six strategy objects that are created once in a static
 * array and shared by every provider instance, so repeated lookups return the same object. Modes
 * without a case throw NotSupportedException.
 */
using System;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Views.RenderStrategies.Providers
{
    internal class RenderStrategyProvider : IRenderStrategyProvider
    {
        private static readonly IRenderStrategy<int>[] _renderStrategies = new IRenderStrategy<int>[]
        {
            new SphericalRenderStrategy(),
            new EquirectangularRenderStrategy(),
            new GridRenderStrategy(),
            new CameraSelectRenderStrategy(),
            new SingleCamRenderStrategy(),
            new LittlePlanetRenderStrategy()
        };

        public IRenderStrategy<int> RenderStrategy(RenderMode mode)
        {
            // Case labels and array positions must stay aligned when either changes: Panoramic
            // maps to the equirectangular strategy at index 1 and Selection to the camera-select
            // strategy at index 3.
            switch (mode)
            {
                case RenderMode.Spherical:
                    return _renderStrategies[0];
                case RenderMode.Panoramic:
                    return _renderStrategies[1];
                case RenderMode.Grid:
                    return _renderStrategies[2];
                case RenderMode.Selection:
                    return _renderStrategies[3];
                case RenderMode.Single:
                    return _renderStrategies[4];
                case RenderMode.LittlePlanet:
                    return _renderStrategies[5];
                default:
                    throw new NotSupportedException($"Mode {mode} is not yet supported ");
            }
        }
    }
}
