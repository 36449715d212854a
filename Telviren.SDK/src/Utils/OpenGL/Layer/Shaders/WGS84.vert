// Layer geometry given as longitude (x), latitude (y) in degrees and altitude (z) in metres.
// LonLatAlt is the position the view is seen from, CameraOffset the camera's lever arm in scene
// axes. Points are placed in the local tangent plane as (-east, up, north), the axes of
// OpenGLUtils.LonLatAltToGL.
#version 120

uniform vec3 LonLatAlt;
uniform vec3 CameraOffset;
uniform float PointSizeMin;
uniform float PointSizeMax;
uniform float Damp;

const float A = 6378137.0;
const float E2 = 0.00669437999014;

void main()
{
    float lat0 = radians(LonLatAlt.y);
    float s = sin(lat0);
    float w = 1.0 - E2 * s * s;
    float rn = A / sqrt(w);
    float rm = A * (1.0 - E2) / (w * sqrt(w));
    float east = radians(gl_Vertex.x - LonLatAlt.x) * rn * cos(lat0);
    float north = radians(gl_Vertex.y - LonLatAlt.y) * rm;
    float up = gl_Vertex.z - LonLatAlt.z;

    vec4 eye = gl_ModelViewMatrix * vec4(vec3(-east, up, north) - CameraOffset, 1.0);
    gl_Position = gl_ProjectionMatrix * eye;
    gl_FrontColor = gl_Color;
    gl_PointSize = PointSizeMax > 0.0 ? clamp(PointSizeMax / (1.0 + Damp * length(eye.xyz)), PointSizeMin, PointSizeMax) : 1.0;
}
