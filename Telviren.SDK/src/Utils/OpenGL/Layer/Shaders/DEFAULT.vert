// Layer geometry whose coordinates are already in scene units (proxy buffers convert
// longitude/latitude on the CPU). Vertices come from the fixed-function arrays.
#version 120

uniform float PointSizeMin;
uniform float PointSizeMax;
uniform float Damp;

void main()
{
    vec4 eye = gl_ModelViewMatrix * gl_Vertex;
    gl_Position = gl_ProjectionMatrix * eye;
    gl_FrontColor = gl_Color;
    // Points shrink with distance from PointSizeMax towards PointSizeMin; without a size set
    // they are one pixel.
    gl_PointSize = PointSizeMax > 0.0 ? clamp(PointSizeMax / (1.0 + Damp * length(eye.xyz)), PointSizeMin, PointSizeMax) : 1.0;
}
