/*
 * OpenGL version as unsigned major and minor numbers.
 */
namespace Telviren.SDK.Utils.OpenGL
{
    using System;

    public interface IGLVersion
    {
        UInt32 Major { get; }

        UInt32 Minor { get; }
    }
}
