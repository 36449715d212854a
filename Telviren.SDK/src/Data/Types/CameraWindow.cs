using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Types
{
    [Serializable]
    public class CameraWindow : ICameraWindow
    {
        /// <summary>
        /// A public field rather than a property, so it is still serialized even though it is set
        /// at run time.
        /// </summary>
        public int DisplayListID;

        #region Public properties

        public bool sensorLink { get; set; } //Indicates if the camera is rotating in the sensor mov.

        public string sensorName { get; set; } //EOID of the sensor associated with my yaw, pitch and roll.

        public double sensorYaw { get; set; }//Current yaw for the sensor.

        public double sensorPitch { get; set; }//Current pitch for the sensor.

        public double sensorRoll { get; set; }//Current roll for the sensor.

        /// <summary>
        /// Can be empty in current-format files; CameraServerConfiguration then fills it from
        /// legacy Mesh nodes.
        /// </summary>
        public List<Vertex> Mesh { get; set; }

        /// <summary>
        /// Unique identifier
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Identifier of the streaming handler
        /// </summary>
        public int StreamIndex { get; set; }

        /// <summary>
        /// URL for the physically attached camera
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// The type of camera to use for frame source
        /// </summary>
        public string CameraType { get; set; }

        /// <summary>
        /// Width of the frame
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height of the frame
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// True if this camera draws the frustum
        /// </summary>
        public bool Master { get; set; }

        /// <summary>
        /// Yaw of the view (in degrees)
        /// </summary>
        public double ViewYaw { get; set; }

        /// <summary>
        /// Roll of the view
        /// </summary>
        public double ViewRoll { get; set; }

        /// <summary>
        /// Pitch of the view
        /// </summary>
        public double ViewPitch { get; set; }

        /// <summary>
        /// Yaw of the mesh
        /// </summary>
        public double MeshYaw { get; set; }

        /// <summary>
        /// Pitch of the mesh
        /// </summary>
        public double MeshPitch { get; set; }

        /// <summary>
        /// Roll of the mesh
        /// </summary>
        public double MeshRoll { get; set; }

        /// <summary>
        /// Radius of the sphere
        /// </summary>
        public double SphereRadius { get; set; }

        /// <summary>
        /// Distance from prespective point to surface of sphere
        /// </summary>
        public double SphereDistance { get; set; }

        /// <summary>
        /// Horizontal mesh segments
        /// </summary>
        public int HorizontalMeshSegments { get; set; }

        /// <summary>
        /// Vertical mesh segments
        /// </summary>
        public int VerticalMeshSegments { get; set; }

        /// <summary>
        /// Fish Eye deformation paramater K1
        /// </summary>
        public double DeformParamater_K1 { get; set; }

        /// <summary>
        /// Fish Eye deformation paramater K2
        /// </summary>
        public double DeformParamater_K2 { get; set; }

        /// <summary>
        /// Horizontal field of view
        /// </summary>
        public double HorizontalFov { get; set; }

        /// <summary>
        /// vertical field of view
        /// </summary>
        public double VerticalFov { get; set; }

        /// <summary>
        /// True if the camera window is to be displayed
        /// </summary>
        public bool Enable { get; set; }

        public int? MaskValue { get; set; }
        /// <summary>
        /// IsNullable writes a null value as an xsi:nil element instead of leaving the element out.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public double? MaskIntensity { get; set; }
        public double? BlendLeft { get; set; }
        public double? BlendRight { get; set; }
        public double? BlendUp { get; set; }
        public double? BlendDown { get; set; }
        public double? CropLeft { get; set; }
        public double? CropRight { get; set; }
        public double? CropUp { get; set; }
        public double? CropDown { get; set; }
        public double? ColorMin { get; set; }
        public double? ColorMax { get; set; }
        public double? Red { get; set; }
        public double? Green { get; set; }
        public double? Blue { get; set; }
        public double? Hue { get; set; }
        public double? Saturation { get; set; }
        public double? Value { get; set; }

        public double? DeformParameter_A { get; set; }
        public double? DeformParameter_B { get; set; }
        public double? DeformParameter_C { get; set; }
        public double? DeformParameter_D { get; set; }

        public double? TransformX { get; set; }
        public double? TransformY { get; set; }
        public double? TransformZ { get; set; }

        [XmlElement(IsNullable = true)]
        public GeneralMatrix IntrinsicMatrix { get; set; }

        [XmlElement(IsNullable = true)]
        public GeneralMatrix DistortionCoeffs { get; set; }

        #endregion Public properties

        #region Mask

        /// <summary>
        /// The bitmap is stored in XML through SerializedMask as PNG bytes.
        /// </summary>
        [XmlIgnore]
        public Bitmap Mask { get; set; }

        [XmlElement]
        public byte[] SerializedMask
        {
            get
            {
                // Encodes the mask again on each read, so every serialization pays for a PNG
                // encode.
                byte[] maskData = null;
                if (this.Mask != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        this.Mask.Save(ms, ImageFormat.Png);
                        maskData = ms.ToArray();
                    }
                }

                return maskData;
            }
            set
            {
                if (value != null)
                {
                    try
                    {
                        MemoryStream ms = new MemoryStream(value);
                        // Bitmap.FromStream needs its source stream to stay open for the
                        // image's lifetime, so this stream is left open with the image.
                        this.Mask = (Bitmap)Bitmap.FromStream(ms);
                    }
                    catch (Exception)
                    {
                        // We don't care about errors
                    }
                }
            }
        }

        #endregion Mask

        #region Public methods

        /// <summary>
        /// The window is built from the arguments; globalYaw only goes to ResetMesh, which just
        /// marks the display list for rebuild.
        /// </summary>
        public static CameraWindow CreateSpherical(
           double sphereRadius,
           double sphereDistance,
           int horizontalMeshSegments,
           int verticalMeshSegments,
           double yaw,
           double pitch,
           double roll,
           double horizontalFov,
           double verticalFov,
           double k1,
           double k2,
           bool horizontalFlip,
           bool verticalFlip,
           double globalYaw = 0,
           double tX = 0,
           double tY = 0,
           double tZ = 0)
        {
            var window = new CameraWindow();
            window.SphereRadius = sphereRadius;
            window.SphereDistance = sphereDistance;
            window.HorizontalMeshSegments = horizontalMeshSegments;
            window.VerticalMeshSegments = verticalMeshSegments;
            window.MeshYaw = yaw;
            window.MeshPitch = pitch;
            window.MeshRoll = roll;
            window.HorizontalFov = horizontalFov;
            window.VerticalFov = verticalFov;
            window.DeformParamater_K1 = k1;
            window.DeformParamater_K2 = k2;
            window.HorizontalFlip = horizontalFlip;
            window.VerticalFlip = verticalFlip;
            window.ResetMesh(globalYaw);
            window.TransformX = tX;
            window.TransformY = tY;
            window.TransformZ = tZ;
            return window;
        }


        public void ResetMesh(double globalYaw = 0)
        {
            // globalYaw is not used here; only the rebuild flag is set.
            DisplayListCreationNeeded = true;
        }

        public static CameraWindow CreateRectangular()
        {
            // not supported now
            return null;
        }

        /// <summary>
        /// Clones this camera window
        /// </summary>
        /// <returns>A clone</returns>
        public CameraWindow Clone()
        {
            // Run-time state such as texture IDs and the display list flag is copied too, so the
            // clone points at the same GPU resources.
            var newWindow = new CameraWindow();
            newWindow.CameraType = this.CameraType;
            newWindow.DeformParamater_K1 = this.DeformParamater_K1;
            newWindow.DeformParamater_K2 = this.DeformParamater_K2;
            newWindow.DeformParameter_A = this.DeformParameter_A;
            newWindow.DeformParameter_B = this.DeformParameter_B;
            newWindow.DeformParameter_C = this.DeformParameter_C;
            newWindow.DeformParameter_D = this.DeformParameter_D;
            newWindow.DisplayListCreationNeeded = this.DisplayListCreationNeeded;
            newWindow.DisplayListID = this.DisplayListID;
            newWindow.DrawingOrder = this.DrawingOrder;
            newWindow.Enable = this.Enable;
            newWindow.HorizontalFlip = this.HorizontalFlip;
            newWindow.HorizontalFov = this.HorizontalFov;
            newWindow.HorizontalMeshSegments = this.HorizontalMeshSegments;
            newWindow.ID = this.ID;
            // The mask bitmap is cloned so the two windows can dispose their masks independently.
            newWindow.Mask = (Bitmap)(this.Mask == null ? null : this.Mask.Clone());
            newWindow.MaskTextureID = this.MaskTextureID;
            newWindow.MeshPitch = this.MeshPitch;
            newWindow.MeshRoll = this.MeshRoll;
            newWindow.MeshYaw = this.MeshYaw;
            newWindow.RenderOnExternalWindow = this.RenderOnExternalWindow;
            newWindow.Selected = this.Selected;
            newWindow.SphereDistance = this.SphereDistance;
            newWindow.SphereRadius = this.SphereRadius;
            newWindow.StreamIndex = this.StreamIndex;
            newWindow.TextureAlreadyUploaded = this.TextureAlreadyUploaded;
            newWindow.TextureID = this.TextureID;
            newWindow.URL = this.URL;
            newWindow.VerticalFlip = this.VerticalFlip;
            newWindow.VerticalFov = this.VerticalFov;
            newWindow.VerticalMeshSegments = this.VerticalMeshSegments;
            newWindow.ViewPitch = this.ViewPitch;
            newWindow.ViewRoll = this.ViewRoll;
            newWindow.ViewYaw = this.ViewYaw;

            // newparameters
            newWindow.MaskValue = this.MaskValue;
            newWindow.MaskIntensity = this.MaskIntensity;
            newWindow.BlendDown = this.BlendDown;
            newWindow.BlendLeft = this.BlendLeft;
            newWindow.BlendRight = this.BlendRight;
            newWindow.BlendUp = this.BlendUp;
            newWindow.CropDown = this.CropDown;
            newWindow.CropLeft = this.CropLeft;
            newWindow.CropRight = this.CropRight;
            newWindow.CropUp = this.CropUp;
            newWindow.ColorMin = this.ColorMin;
            newWindow.ColorMax = this.ColorMax;
            newWindow.Red = this.Red;
            newWindow.Green = this.Green;
            newWindow.Blue = this.Blue;
            newWindow.Hue = this.Hue;
            newWindow.Saturation = this.Saturation;
            newWindow.Value = this.Value;
            newWindow.TransformX = this.TransformX;
            newWindow.TransformY = this.TransformY;
            newWindow.TransformZ = this.TransformZ;
            newWindow.Width = this.Width;
            newWindow.Height = this.Height;
            newWindow.Master = this.Master;
            newWindow.IntrinsicMatrix = this.IntrinsicMatrix;
            newWindow.DistortionCoeffs = this.DistortionCoeffs;
            newWindow.CameraLensInfo = this.CameraLensInfo;
            newWindow.sensorLink = this.sensorLink;
            newWindow.sensorName = this.sensorName;
            newWindow.sensorYaw = this.sensorYaw;
            newWindow.sensorPitch = this.sensorPitch;
            newWindow.sensorRoll = this.sensorRoll;

            // A new list holding the same Vertex instances, so changing a vertex affects both
            // windows. A null Mesh becomes an empty list.
            newWindow.Mesh = new List<Vertex>();
            if (this.Mesh != null)
            {
                foreach (var vertex in this.Mesh)
                {
                    newWindow.Mesh.Add(vertex);
                }
            }

            return newWindow;
        }

        #endregion Public methods

        #region ICameraWindow Members

        /// <summary>
        /// Gets/Sets the Id of the the texture for this window
        /// Id = -1 if no texture has been registered for this camera
        /// </summary>
        public int TextureID { get; set; }

        /// <summary>
        /// Gets/Sets the Id of the window to use for rendering the mask image
        /// No mask will be rendered if Id = -1
        /// </summary>
        public int MaskTextureID { get; set; }

        /// <summary>
        /// Frame buffers are kept out of XML and are not copied by Clone.
        /// </summary>
        [XmlIgnore]
        public byte[] rawImage
        {
            get;
            set;
        }

        [XmlIgnore]
        public byte[] bmpImage
        {
            get;
            set;
        }

        #endregion ICameraWindow Members

        #region Texture Management

        public bool TextureAlreadyUploaded { get; set; }

        #endregion Texture Management

        #region Extra Properties

        public bool RenderOnExternalWindow { get; set; }

        public bool HorizontalFlip { get; set; }

        public bool VerticalFlip { get; set; }

        #endregion Extra Properties

        #region Uses new deformation parameters

        /// <summary>
        /// The newer parameter sets apply only when every one of their values is present; a single
        /// null means the older fields are used.
        /// </summary>
        public bool UsesNewDeformationParameters()
        {
            return this.DeformParameter_A != null
                && this.DeformParameter_B != null
                && this.DeformParameter_C != null
                && this.DeformParameter_D != null;
        }

        #endregion Uses new deformation parameters

        #region Uses new blending parameters
        public bool UsesNewBlendingParameters()
        {
            return this.BlendDown != null
                && this.BlendLeft != null
                && this.BlendRight != null
                && this.BlendUp != null
                && this.CropLeft != null
                && this.CropDown != null
                && this.CropRight != null
                && this.CropUp != null;
        }

        #endregion Uses new blending parameters
        #region Uses new color parameters

        public bool UsesNewColorParameters()
        {
            return this.ColorMin != null
                && this.ColorMax != null
                && this.Red != null
                && this.Green != null
                && this.Blue != null
                && this.Hue != null
                && this.Saturation != null
                && this.Value != null;
        }

        #endregion Uses new color parameters
        public CameraLensInfo CameraLensInfo { get; set; }

        /// <summary>
        /// Indicates if this window is selected
        /// </summary>
        public bool Selected { get; set; }

        public int DrawingOrder { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public IEnumerable<IVertex> MeshVertices
        {
            get { return this.Mesh.Cast<IVertex>(); }
            // Throws InvalidCastException if any item is not a concrete Vertex.
            set { this.Mesh = value.Cast<Vertex>().ToList(); }
        }

        #region NonSerializable
        /// <summary>
        /// Public field, so it is serialized despite the region name; new and deserialized windows
        /// start needing a rebuild.
        /// </summary>
        public bool DisplayListCreationNeeded = true;
        #endregion
    }
}
