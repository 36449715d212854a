using System.Collections.Generic;
using System.Drawing;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// One camera (stream) of a setup: its mesh on the sphere, its mask and blending values.
    /// </summary>
    public interface ICameraWindow
    {
        /// <summary>
        /// Unique identifier.
        /// </summary>
        string ID { get; set; }

        /// <summary>
        /// Index of the stream that feeds this window.
        /// </summary>
        int StreamIndex { get; set; }

        /// <summary>
        /// File of the window's mask, relative to the configuration file.
        /// </summary>
        string URL { get; set; }

        /// <summary>
        /// Orientation of the mesh in degrees.
        /// </summary>
        double MeshYaw { get; set; }
        double MeshPitch { get; set; }

        /// <summary>
        /// Marks the mesh for rebuilding before it is drawn again.
        /// </summary>
        void ResetMesh(double globalYaw = 0);

        /// <summary>
        /// Order in which the windows are drawn.
        /// </summary>
        int DrawingOrder { get; set; }

        /// <summary>
        /// The mesh as quads, four vertices each.
        /// </summary>
        IEnumerable<IVertex> MeshVertices { get; set; }

        bool HorizontalFlip { get; set; }
        bool VerticalFlip { get; set; }

        /// <summary>
        /// Gray-scale blending mask, or null.
        /// </summary>
        Bitmap Mask { get; set; }
        int? MaskValue { get; set; }
        double? MaskIntensity { get; set; }
        double? BlendLeft { get; set; }
        double? BlendRight { get; set; }
        double? BlendUp { get; set; }
        double? BlendDown { get; set; }
        double? CropLeft { get; set; }
        double? CropRight { get; set; }
        double? CropUp { get; set; }
        double? CropDown { get; set; }

        /// <summary>
        /// True when all the blend and crop values are given.
        /// </summary>
        bool UsesNewBlendingParameters();
    }
}
