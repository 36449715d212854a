/*
 * Loads shader sources embedded as manifest resources and passes them to ShaderProgram, building
 * only the DEFAULT and WGS84 programs when constructed. Each resource name joins this type's
 * namespace, ".Layer.Shaders.", the LayerShader name and a stage extension. Vertex, fragment and
 * geometry stages are each added only when their resource exists and is not empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL
{
    public class LayerShaders
    {
        public const string LONLATALT = "LonLatAlt";
        public const string CAMERAOFFSET = "CameraOffset";
        public const string POINTSIZEMIN = "PointSizeMin";
        public const string POINTSIZEMAX = "PointSizeMax";
        public const string DAMPTERM = "Damp";
        /// <summary>
        /// For WGS84 the vertex resource name is the namespace plus ".Layer.Shaders.WGS84.vert".
        /// </summary>
        private const string RESOURCES = ".Layer.Shaders.";
        private const string VERTEX = ".vert";
        private const string FRAGMENT = ".frag";
        private const string GEOMETRY = ".geom";

        private IDictionary<LayerShader, ShaderProgram> _shaders;
        private Assembly _currentAssembly;
        private System.String _namespace;

        public LayerShaders()
        {
            _shaders = new Dictionary<LayerShader, ShaderProgram>();
            InitShaders();
        }

        private void InitShaders()
        {
            // GetType is used, so a derived class looks in its own assembly and namespace.
            _currentAssembly = this.GetType().Assembly;
            _namespace = this.GetType().Namespace;
            _shaders.Add(LayerShader.DEFAULT, GetShaderProgram(LayerShader.DEFAULT.ToString()));
            _shaders.Add(LayerShader.WGS84, GetShaderProgram(LayerShader.WGS84.ToString()));
        }

        /// <summary>
        /// Only keys added in InitShaders exist; any other key throws KeyNotFoundException.
        /// </summary>
        public ShaderProgram this[LayerShader key]
        {
            get { return _shaders[key]; }
        }

        private ShaderProgram GetShaderProgram(System.String name)
        {
            return new ShaderProgram(GetShaders(name));
        }

        private List<Shader> GetShaders(System.String name)
        {
            var shaders = new List<Shader>();
            // A missing stage comes back empty and is skipped, so a program may have no geometry
            // stage.
            var vert = GetResource(name + VERTEX);
            var frag = GetResource(name + FRAGMENT);
            var geom = GetResource(name + GEOMETRY);

            if (!System.String.IsNullOrEmpty(vert))
                shaders.Add(new Shader(ShaderType.VertexShader, vert));
            if (!System.String.IsNullOrEmpty(frag))
                shaders.Add(new Shader(ShaderType.FragmentShader, frag));
            if (!System.String.IsNullOrEmpty(geom))
                shaders.Add(new Shader(ShaderType.GeometryShaderExt, geom));

            return shaders;
        }

        private string GetResource(string name)
        {
            // Any exception while opening or reading is swallowed, and an empty string is
            // returned, which GetShaders treats as a missing stage.
            var retVal = "";
            try
            {
                var stream = _currentAssembly.GetManifestResourceStream(_namespace + RESOURCES + name);
                if (stream != null)
                    using (StreamReader myStreamReader = new StreamReader(stream))
                    {
                        retVal = myStreamReader.ReadToEnd();
                    }
            }
            catch (Exception)
            {
            }
            return retVal;
        }
    }
}
