/*
 * Wraps one OpenGL shader object. The constructor only stores the type and source; Init creates
 * and compiles the shader on the current GL context and reports whether compilation succeeded;
 * GetErrorMessage reads the compiler log; Dispose deletes the shader.
 */
using OpenTK.Graphics.OpenGL;
using System;

namespace Telviren.SDK.Utils.OpenGL
{
    public class Shader : IDisposable
    {
        private ShaderType _type;
        private int _shaderId = 0;
        private string _shaderSource;
        private bool _initialized;
        private bool _disposed = false;

        // Public read-only properties
        public int ShaderId { get { return _shaderId; } }

        // Public constructor
        public Shader(ShaderType type, string shaderSource)
        {
            _type = type;
            _shaderSource = shaderSource;
        }

        public bool Init()
        {
            lock (this)
            {
                // Create the shader.
                _shaderId = GL.CreateShader(_type);
                // A result of 0 means GL could not create a shader, so Init returns false and no
                // source is passed.
                if (_shaderId == 0)
                {
                    return false;
                }

                // Pass the shader source to OpenGL
                GL.ShaderSource(_shaderId, _shaderSource);
                // Compile the shader.
                GL.CompileShader(_shaderId);

                // test if its correctly compiled
                Int32 ret = -1;
                GL.GetShader(_shaderId, ShaderParameter.CompileStatus, out ret);

                // A nonzero compile status means success. On failure the id is kept, so
                // GetErrorMessage can still read the log.
                _initialized = (ret != 0);
            }

            return _initialized;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }
            // Only deletes an id that Init obtained; a Shader that was never initialised makes no
            // GL call.
            if (disposing && _shaderId != 0) { GL.DeleteShader(_shaderId); }
            _disposed = true;
        }

        // Returns the infolog for compile errors
        public string GetErrorMessage() { return GL.GetShaderInfoLog(_shaderId); }

        // These properties need to be lock()'ed
        public bool Initialized { get { bool ret = false; lock (this) { ret = _initialized; } return ret; } }
    }
}
