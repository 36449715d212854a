namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// How the frames are laid out and projected on screen. The values are stored in projects, so
    /// never renumber them.
    /// </summary>
    public enum RenderMode
    {
        /// <summary>
        /// Renders images in a sphere and can be navigated withing this sphere.
        /// </summary>
        Spherical=0, // default, needs to be with value 0, to avoid failurs when processing a projekt generated in earlyer version

        /// <summary>
        /// Renders images with no transformation.
        /// Grid is twice the size of the display size so four frames (sensors) align on top of eachother and fills the grid.
        /// Each frame is rendered next to another so for instance frame 0 in top left corner, frame 1 in top right, 2 in bottom left and 3 in bottom right corner.
        /// To get the index of the first frame of e.g. second set of frames multiply the set with 4, so index set two would give 2*4 = 8. index for third set = 3*4 = 12 and so on...
        /// </summary>
        Grid=1,

        /// <summary>
        /// Selection mode; keep its value at 2, as the other values are stored.
        /// </summary>
        Selection=2,

        /// <summary>
        /// Render the images from one camera to a Panorama (every sensor is glued together like a LadyBug 
        /// </summary>
        Panoramic=3,

        /// <summary>
        ///  Render a single camera (sensor) 
        /// </summary> 
        Single=4,

        /// <summary>
        /// Looking from the earth
        /// </summary> 
        LittlePlanet=5
    }
}
