/*
 * Disposable base buffer that renders normally or for selection, can be invalidated, and holds its
 * current shader.
 */
using Telviren.SDK.Interfaces;
using System;

namespace Telviren.SDK.Utils.OpenGL
{
    public interface IRenderBuffer : IDisposable, IHaveLatitudeLongitudeAltitudeYawPitchRoll
    {
        void Invalidate();

        void Render();

        void RenderSelection();

        Boolean Invalid { set; }

        ShaderProgram CurrentShader { get; set; }
    }
}
