/*
 * A static registry of GLSL shader programs keyed by name. Initialize builds the brightness and
 * false-colouring programs once, under a double-checked lock. It registers the brightness program
 * under both the Default and Brightness keys and the false-colouring program under FalseColoring,
 * after which ContainsKey and GetValue look programs up. Each Create method follows the same
 * order: it compiles every Shader with Init, throwing InvalidOperationException with that stage's
 * compiler log on failure. It then links the shaders into a ShaderProgram and throws with the link
 * log if linking fails. All of this creates GL objects, so Initialize has to run on a thread with
 * a current GL context.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;
namespace Telviren.SDK.Utils.OpenGL
{
    public class ShaderCollection
    {
        #region Properties
        // map of name->shaderprogram

        #region Shaders

        public static ShaderProgram BrightnessShader = null;
        /// <summary>
        /// Assigned by Initialize. FalseColoringShader carries default min and max parameters that
        /// are uploaded whenever it is activated.
        /// </summary>
        public static ShaderProgram FalseColoringShader = null;
        public static ShaderProgram StereoGraphicShader = null;

        #endregion
        #endregion

        /// <summary>
        /// Maps the name constants below to programs. One program object can be stored under more
        /// than one key, as Default and Brightness are.
        /// </summary>
        private static Dictionary<string, ShaderProgram> _shadercollection = new Dictionary<string, ShaderProgram>();

        /// <summary>
        /// Initialized is read once without the lock as a fast path and again inside it, so
        /// concurrent first callers build and register the programs only once.
        /// </summary>
        public static bool Initialized = false;
        public static object _lockObject = new object();

        #region Shader constants

        /// <summary>
        /// These constants are the keys used in the map. Default and Brightness resolve to the same
        /// program instance.
        /// </summary>
        public const string Default = "Default";
        public const string Brightness = "Brightness";
        public const string FalseColoring = "FalseColoring";
        public const string StereoGraphic = "StereoGraphic";
        
        #endregion

        #region Methods    

        /// <summary>
        /// A second call returns at the first check. Without that check, Dictionary.Add would throw
        /// ArgumentException on the keys already present.
        /// </summary>
        public static void Initialize()
        {
            if (Initialized)
                return;

            lock (_lockObject)
            {
                if (Initialized)
                    return;

                // If either Create call throws, nothing has been added to the map yet and
                // Initialized stays false, so a later call starts over and creates the programs
                // again.
                BrightnessShader = CreateBrightnessShader();
                FalseColoringShader = CreateFalseColoringShader();
                _shadercollection.Add(Default, BrightnessShader);
                _shadercollection.Add(Brightness, BrightnessShader);
                _shadercollection.Add(FalseColoring, FalseColoringShader);

                Initialized = true;
            }
           
        }


        /// <summary>
        /// Returns false for a null key instead of letting Dictionary.ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public static bool ContainsKey(string key)
        {
            if (key == null)
                return false;

            return _shadercollection.ContainsKey(key);
        }

        /// <summary>
        /// Returns null when the key is absent. Unlike ContainsKey, it does not check for null, so
        /// a null key reaches Dictionary.ContainsKey, which throws ArgumentNullException.
        /// </summary>
        public static ShaderProgram GetValue(string key)
        {
            ShaderProgram program = null;

            if (_shadercollection.ContainsKey(key))
                _shadercollection.TryGetValue(key, out program);

            return program;
        }

        #region Private Methods

        /// <summary>
        /// The private constructor prevents instances, since every member is static.
        /// </summary>
        private ShaderCollection() {}

        /// <summary>
        /// The vertex stage passes texture-unit-0 coordinates through and uses the fixed-function
        /// transform. The fragment stage scales the texture's RGB by the brightness uniform and
        /// takes alpha from the mask texture at the same coordinates. Example: brightness 0.5 on
        /// colour (0.8, 0.4, 0.2) gives (0.4, 0.2, 0.1).
        /// </summary>
        private static ShaderProgram CreateBrightnessShader()
        {
            var vertex =
                new Shader(ShaderType.VertexShader, @"
                    void main (void)   
                    {     
                        gl_TexCoord[0] = gl_MultiTexCoord0;  
                        gl_Position = ftransform();  
                    }  
                ");

            // Each stage is compiled on its own before linking, so a failure reports that stage's
            // own compiler log rather than a generic link error.
            bool initialized = vertex.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + vertex.GetErrorMessage());

            var fragment =
                new Shader(ShaderType.FragmentShader, @"
            uniform sampler2D texture;
            uniform sampler2D mask;
            uniform float brightness;

            void main()
            {
                vec4 color  = texture2D(texture, gl_TexCoord[0].st);
                vec4 colorm = texture2D(mask, gl_TexCoord[0].st);
                gl_FragColor.rgb = brightness * color.rgb;
                gl_FragColor.a =colorm.a;
            }
            ");

            initialized = fragment.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + fragment.GetErrorMessage());


            // The program receives both compiled shaders. Its Init attaches and links them and
            // returns false if the link status reported by GL is zero.
            var brightness = new ShaderProgram(new List<Shader>() { vertex, fragment });

            initialized = brightness.Init();
            if (!initialized)
                throw new InvalidOperationException("could not link shader program : " + brightness.GetErrorMessage());


            return brightness;
        }

        /// <summary>
        /// A fragment-only program that mixes the AvgLuminance uniform with the incoming Color by
        /// Alpha. Alpha 0 yields the average luminance, 1 yields the input colour, and values above
        /// 1 push the colour further from the average. Output goes to a named FragColor variable
        /// rather than gl_FragColor.
        /// </summary>
        private static ShaderProgram CreateContrastShader()
        {
            var contrast =
                new Shader(ShaderType.FragmentShader, @"
            uniform vec3 AvgLuminance;
            uniform float Alpha;

            in  vec3 Color;
            out vec4 FragColor;

            void main()
            {
                vec3 color = mix(AvgLuminance,Color,Alpha);
                FragColor = vec4(color,1.0);
            }
            ");
            bool initialized = contrast.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + contrast.GetErrorMessage());


            var contrastprogram = new ShaderProgram(new List<Shader>() { contrast });

            initialized = contrastprogram.Init();
            if (!initialized)
                throw new InvalidOperationException("could not link shader program : " + contrastprogram.GetErrorMessage());


            return contrastprogram;
        }

        /// <summary>
        /// Reduces Color to grey by its dot product with lumCoeff, then mixes grey and colour by
        /// Alpha, so Alpha 0 gives greyscale and 1 the original. Example: lumCoeff (0.5, 0.5, 0)
        /// with Color (1, 0, 0) gives intensity 0.5, and Alpha 0.5 then gives (0.75, 0.25, 0.25).
        /// </summary>
        private static ShaderProgram CreateSaturationShader()
        {
            var saturation = new Shader(ShaderType.FragmentShader, @"            
            uniform vec3 lumCoeff;
            uniform float Alpha;

            in  vec4 Color;
            out vec4 FragColor;

            void main()
            {
                vec3 intensity = vec3(dot(Color.rgb,lumCoeff));
                vec3 color     = mix(intensity,Color.rgb,Alpha);
                FragColor = vec4(color,1.0);
            }
            ");
            bool initialized = saturation.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + saturation.GetErrorMessage());


            var saturationprogram = new ShaderProgram(new List<Shader>() { saturation });

            initialized = saturationprogram.Init();
            if (!initialized)
                throw new InvalidOperationException("could not link shader program : " + saturationprogram.GetErrorMessage());


            return saturationprogram;
        }

        /// <summary>
        /// The fragment stage reads the texture's red channel as an intensity. It clamps and
        /// rescales that intensity between the min and max uniforms, uses the result as a
        /// coordinate into the 1D lut, and scales the looked-up RGB by brightness. Intensities at
        /// or below 0.01 stay transparent black. Example: with min 0.2 and max 0.6, red 0.4 gives
        /// lut coordinate (0.4 - 0.2) / (0.6 - 0.2) = 0.5, red 0.1 gives 0, and red 0.7 gives 1.
        /// </summary>
        private static ShaderProgram CreateFalseColoringShader()
        {

            var vertex =
                new Shader(ShaderType.VertexShader, @"
                    void main (void)   
                    {     
                        gl_TexCoord[0] = gl_MultiTexCoord0;  
                        gl_Position = ftransform();  
                    }  
                ");

            bool initialized = vertex.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + vertex.GetErrorMessage());

            var fragment =
                new Shader(ShaderType.FragmentShader, @"
               uniform sampler2D texture;
               uniform sampler1D lut;
               uniform float min;
               uniform float max;
               uniform float brightness;

                void main(void)   
                {  
                    float i = texture2D(texture, gl_TexCoord[0].xy).r;
                    vec4 color = vec4(0.0);
                    if (i > 0.01) {
                        if (i < min) {
                            i=0.0;
                        } else if (i>=max) {
                            i=1.0;
                        } else {
                            i=(i-min)/(max-min);
                        }
                        color=texture1D(lut,i);
                    }                
                    color.rgb=color.rgb*brightness;
                    gl_FragColor=color;

                }  
            ");
            initialized = fragment.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + fragment.GetErrorMessage());

            var program = new ShaderProgram(new List<Shader>() { vertex, fragment });

            initialized = program.Init();
            if (!initialized)
                throw new InvalidOperationException("could not link shader program : " + program.GetErrorMessage());

            // Defaults registered after linking, so Activate uploads min 0 and max 1 unless a
            // caller overrides them. With these values the rescale leaves the intensity unchanged.
            // They must be float literals, because ShaderProgram uploads parameters by their exact
            // runtime type.
            program.AddParameter("min", 0f);
            program.AddParameter("max", 1f);
            return program;
        }

        /// <summary>
        /// Passes two sets of texture coordinates. The fragment stage samples BaseImage, then
        /// replaces that value with the BlendImage sample, so the written colour is the BlendImage
        /// colour.
        /// </summary>
        private static ShaderProgram CreateBlendModeShader()
        {
            var vertex = new Shader(ShaderType.VertexShader, @"
                void main()
                {
                    gl_TexCoord[0] = gl_MultiTexCoord0;
                    gl_TexCoord[1] = gl_MultiTexCoord1;
                    gl_Position = ftransform();
                }
                ");
            bool initialized = vertex.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + vertex.GetErrorMessage());

            var fragment = new Shader(ShaderType.FragmentShader, @"
               uniform sampler2D BaseImage;
               uniform sampler2D BlendImage;

               void main()
               {
                  vec4 color = texture2D(BaseImage,gl_TexCoord[0].st);
                  color = texture2D(BlendImage, gl_TexCoord[1].st);
                  gl_FragColor = color;
                }
            ");

            initialized = fragment.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + fragment.GetErrorMessage());

            var program = new ShaderProgram(new List<Shader>() { vertex, fragment });

            initialized = program.Init();
            if (!initialized)
                throw new InvalidOperationException("could not link shader program : " + program.GetErrorMessage());

            return program;
        }

        /// <summary>
        /// Takes RGB from the texture sampler at coordinate set 0, then replaces alpha with the
        /// alpha of the alpha sampler read at coordinate set 1. This lets a separate mask texture,
        /// with its own coordinates, control transparency.
        /// </summary>
        private static ShaderProgram CreateAlphaBlendingShader()
        {
            var vertex = new Shader(ShaderType.VertexShader, @"
                void main()
                {
                    gl_TexCoord[0] = gl_MultiTexCoord0;
                    gl_TexCoord[1] = gl_MultiTexCoord1;
                    gl_Position = ftransform();
                }
                ");
            bool initialized = vertex.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + vertex.GetErrorMessage());

            var fragment = new Shader(ShaderType.FragmentShader, @"
                    uniform sampler2D texture,alpha;

                    void main()
                    {
                        vec4 color = texture2D(texture,gl_TexCoord[0].st);
                        color.a = texture2D(alpha, gl_TexCoord[1].st).a;
                        gl_FragColor = color;
                    }
                ");
            initialized = fragment.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + fragment.GetErrorMessage());

            var program = new ShaderProgram(new List<Shader>() { vertex, fragment });

            initialized = program.Init();
            if (!initialized)
                throw new InvalidOperationException("could not link shader program : " + program.GetErrorMessage());

            return program;
        }

        /// <summary>
        /// Maps each fragment onto an equirectangular panorama by an inverse stereographic
        /// projection centred on the lookat uniform, with longitude in x and latitude in y, in
        /// radians. zoom holds a rectangle from (x, y) to (z, w), and the texture coordinate
        /// interpolates across it. The angular distance c = 2 atan(p / 2) from the centre then
        /// gives lon and lat. Longitude is wrapped into [0, 1) and latitude is folded back into [0,
        /// 1] before sampling. Example: lon 0 and lat 0 sample the panorama at (0.5, 0.5).
        /// </summary>
        private static ShaderProgram CreateStereoGraphicShader()
        {
            var vertex = new Shader(ShaderType.VertexShader, @"    
                void main( void )
                {            
               	    gl_TexCoord[0]  = gl_MultiTexCoord0;
	                gl_Position     = gl_ModelViewProjectionMatrix * gl_Vertex;            
                }
                ");
            bool initialized = vertex.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + vertex.GetErrorMessage());

            var fragment = new Shader(ShaderType.FragmentShader, @"
                    uniform sampler2D panorama;
                    uniform vec4 zoom;
                    uniform vec2 lookat;

                    const float PI = 3.14159265358979323846264;

                    void main( void )
                    {
	                    vec2 lonlat = lookat;
	                    vec2 coords = (zoom.xy + gl_TexCoord[0].st*vec2(distance(zoom.x,zoom.z),distance(zoom.y,zoom.w)));
	                    float p = sqrt(coords.x*coords.x+coords.y*coords.y);
	                    //p = max(p,0.00000001);
	                    float c = 2.0*atan(p,2.0);
	                    float cosc = cos(c);
	                    float sinc = sin(c);
	                    float coslat = cos(lonlat.y);
	                    float sinlat = sin(lonlat.y);
	                    float lon = lonlat.x + atan(coords.x * sinc, p*coslat*cosc - coords.y * sinlat * sinc);
	                    float lat = asin(cosc*sinlat+(coords.y*sinc*coslat)/p);
                        
                        lon = mod(lon/(2.0*PI)+0.5,1.0);
                        lat = (lat/PI)+0.5;
                        if (lat>1.0) {
                            lat = 1.0-(lat-1.0);
                        } else {
                            lat = abs(lat);
                        }

	                    vec2 st = vec2(lon,lat);
	                    vec3 irgb = texture2D( panorama,  st ).rgb;
	                    gl_FragColor.rgb = irgb;
                        gl_FragColor.a=1.0;
                    }
                ");
            initialized = fragment.Init();
            if (!initialized)
                throw new InvalidOperationException("error compiling shader : " + fragment.GetErrorMessage());

            var program = new ShaderProgram(new List<Shader>() { vertex, fragment });

            initialized = program.Init();
            if (!initialized)
                throw new InvalidOperationException("could not link shader program : " + program.GetErrorMessage());


            return program;
        }
        #endregion
        #endregion
    }
}
