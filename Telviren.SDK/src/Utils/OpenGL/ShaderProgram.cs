/*
 * Wraps one linked OpenGL program built from a list of Shader objects, together with a
 * name-to-value map of uniform parameters guarded by a reader-writer lock. Init creates the
 * program, compiles any shader not yet initialised, attaches and links the shaders, and records
 * the link status. Activate then binds the program and pushes each stored parameter to its uniform
 * according to the value's runtime type. The Set methods look a uniform up by name and return
 * false when the linked program has no such active uniform. GL.Uniform writes to the currently
 * bound program, so these methods only affect this program after Activate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL
{
    public class ShaderProgram : IDisposable
    {
        private int _programId;

        private List<Shader> _attachedShaders = new List<Shader>();

        private bool _initialized;

        private bool _disposed;

        #region Parameters

        private ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();

        /// <summary>
        /// The Parameters property returns this map directly, and its setter replaces it without
        /// taking _rwLock. AddParameter and GetParameter go through the lock.
        /// </summary>
        public Dictionary<string, Object> _parameters = new Dictionary<string, object>();
        #endregion

        #region Constructor
        /// <summary>
        /// The list is copied into _attachedShaders, but the Shader objects themselves stay shared
        /// with the caller.
        /// </summary>
        public ShaderProgram(List<Shader> shaders)
        {
            _attachedShaders.AddRange(shaders);
        }
        #endregion

        #region Parameters
        
        public Dictionary<string, Object> Parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
            }
        }

        /// <summary>
        /// Any existing value for the key is removed first, so the call overwrites it instead of
        /// throwing as Dictionary.Add would on a duplicate key.
        /// </summary>
        public void AddParameter(string key, Object value)
        {
            _rwLock.EnterWriteLock();

            if (_parameters.ContainsKey(key))
                _parameters.Remove(key);
            
            _parameters.Add(key,value);

            _rwLock.ExitWriteLock();

        }
        
        /// <summary>
        /// A write-only indexer that forwards to AddParameter. Values are read back through
        /// GetParameter.
        /// </summary>
        public Object this[string key]
        {
            set
            {
                AddParameter(key,value);    
            }
        }

        /// <summary>
        /// Returns null for an absent key. It takes the write lock, so it excludes other readers as
        /// well as writers while it runs.
        /// </summary>
        public Object GetParameter(string key)
        {
            Object value = null;

            _rwLock.EnterWriteLock();

            if (_parameters.ContainsKey(key))
                _parameters.TryGetValue(key, out value);

            _rwLock.ExitWriteLock();
            return value;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Each call creates a new GL program id and overwrites _programId. Shaders that are not
        /// yet compiled are compiled before being attached. The link status read back from GL
        /// becomes Initialized, so a false result means linking failed, and GetErrorMessage then
        /// holds the log.
        /// </summary>
        public bool Init()
        {
            int parameter;

            lock (this)
            {
                _programId = GL.CreateProgram();
                foreach (Shader shader in _attachedShaders)
                {
                    if (!shader.Initialized)
                        shader.Init();

                    GL.AttachShader(_programId, shader.ShaderId);
                }



                GL.LinkProgram(_programId);

                GL.GetProgram(_programId, ProgramParameter.LinkStatus, out parameter);

                _initialized = (parameter != 0);
            }
            
            return _initialized;

        }

        /// <summary>
        /// A linked program is bound and its stored parameters are uploaded. Otherwise this call
        /// only runs Init and binds nothing, so the program is first used on the next Activate that
        /// finds it linked.
        /// </summary>
        public void Activate()
        {
            if (_initialized)
            {
                GL.UseProgram(_programId);
                InitializeParameters();
                return;
            }

            Init();
        }

        /// <summary>
        /// Binding program 0 leaves no program in use, returning to fixed-function processing.
        /// </summary>
        public void Deactivate()
        {

            GL.UseProgram(0);
        }



        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
        }
        
        /// <summary>
        /// Each shader is detached and the program deleted only when a program id exists. The
        /// Shader objects are detached but not disposed here. The lock is disposed on the disposing
        /// path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if(disposing)
            {
                if (_programId != 0)
                {
                    foreach (Shader shader in _attachedShaders)
                        GL.DetachShader(_programId, shader.ShaderId);
    
                    GL.DeleteProgram(_programId);
                }
                _rwLock.Dispose();
            }
            _disposed=true;
        }

        #endregion

        #region Uniforms

        /// <summary>
        /// GetUniformLocation returns -1 for any name that is not an active uniform, including one
        /// the GLSL compiler removed as unused. In that case nothing is set and false is returned.
        /// </summary>
        public bool SetUniformFloat(string uniformName, float v)
        {
            var location = GL.GetUniformLocation(_programId, uniformName);
            if (location == -1)
                return false;

            GL.Uniform1(location, v);
            return true;
        }

        public bool SetUniformInt(string uniformName, int i)
        {
            var location = GL.GetUniformLocation(_programId, uniformName);
            if (location == -1)
                return false;

            GL.Uniform1(location, i);
            return true;
        }

        public bool SetUniformUint(string uniformName, UInt32 i)
        {
            var location = GL.GetUniformLocation(_programId, uniformName);
            if (location == -1)
                return false;

            GL.Uniform1(location, i);
            return true;
        }

        public bool SetTexture(string uniformName, TextureUnit unit)
        {
            var location = GL.GetUniformLocation(_programId, uniformName);
            if (location == -1)
                return false;

            // Converts the TextureUnit enum to a unit index by subtracting Texture0. For example,
            // TextureUnit.Texture2 sets the sampler uniform to 2.
            GL.Uniform1(location, unit - OpenTK.Graphics.OpenGL.TextureUnit.Texture0);

            return true;
        }

        public bool SetTexture(string uniformName, int number)
        {
            var location = GL.GetUniformLocation(_programId, uniformName);
            if (location == -1)
                return false;

            GL.Uniform1(location, number);
            return true;
            
        }

        public bool SetVec2f(string uniformName, Vector2 vec2)
        {
            var location = GL.GetUniformLocation(_programId, uniformName);
            if (location == -1)
                return false;

            GL.Uniform2(location, vec2);
            return true;
        }

        public bool SetVec3f(string uniformName, Vector3 vec3)
        {
            var location = GL.GetUniformLocation(_programId, uniformName);
            if (location == -1)
                return false;

            GL.Uniform3(location, vec3);
            return true;
        }

        public bool SetVec4f(string uniformName, Vector4 vec4)
        {
            var location = GL.GetUniformLocation(_programId, uniformName);
            if (location == -1)
                return false;

            GL.Uniform4(location, vec4);
            return true;
        }

        public bool SetMatrix4(string uniformName, Matrix4 mat4)
        {
            var location = GL.GetUniformLocation(_programId, uniformName);
            if (location == -1)
                return false;

            GL.UniformMatrix4(location, false, ref mat4);
            return true;
        }

        #endregion

        /// <summary>
        /// Binds the named fragment output to colour number 0. GL applies this binding only at the
        /// next link, so it must be called before Init to take effect.
        /// </summary>
        public void SetBindFragDataLocation(string frag)
        {
            GL.BindFragDataLocation(_programId, 0, frag);
        }

        #endregion

        #region Helper

        /// <summary>
        /// Dispatch is by exact runtime type, so only float, int, uint and Vector3 values are
        /// uploaded, and other types such as double or Vector2 are passed over. A null value throws
        /// on GetType. The read lock lets several activations read the map at once.
        /// </summary>
        private void InitializeParameters()
        {
            _rwLock.EnterReadLock();

            foreach (KeyValuePair<string, Object> pair in _parameters)
            {
                if(pair.Value.GetType() == typeof(float))
                {
                  SetUniformFloat(pair.Key,(float) pair.Value);
                }
                else if (pair.Value.GetType() == typeof(int))
                {
                    SetUniformInt(pair.Key,(int) pair.Value);
                }
                else if (pair.Value.GetType() == typeof(uint))
                {
                    SetUniformUint(pair.Key,(uint)pair.Value);
                }
                else if(pair.Value.GetType()== typeof(Vector3))
                {
                    SetVec3f(pair.Key,(Vector3)pair.Value);
                }
            }

            _rwLock.ExitReadLock();
        }

        /// <summary>
        /// Returns the info log for the current program id, which holds the linker messages after
        /// Init returns false.
        /// </summary>
        public string GetErrorMessage()
        {
            return GL.GetProgramInfoLog(_programId);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Read under the same lock that Init holds while linking, so a reader sees the result only
        /// once Init has finished.
        /// </summary>
        public bool Initialized
        {
            get
            {
                bool value;

                lock (this)
                {
                    value = _initialized;
                }
                return value;
            }
        }

        #endregion

    }
}
