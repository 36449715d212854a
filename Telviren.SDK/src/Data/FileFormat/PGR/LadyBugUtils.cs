/*
 * Reads Ladybug camera calibration through the native Ladybug API and turns it into a six-camera
 * window configuration, each window holding a textured mesh and an alpha mask. It also offers
 * BinaryFormatter helpers for Ladybug image snapshots. The path-based CreateLadybugConfiguration
 * opens a context and a stream. The context and stream overload exports the stream's calibration
 * file, loads it and reads one image. The image overload then sets up alpha masks at that image's
 * size and builds each camera's mesh from a sampled 3D map. Native status codes go through
 * handleError, which throws on any non-OK result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Emgu.CV;
using Emgu.CV.Structure;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Ladybug;
using Telviren.SDK.Utils.MeshGenerators;
using Telviren.SDK.Decoding.Codecs;

namespace Telviren.SDK.Data.FileFormat.PGR
{
    public class LadyBugUtils
    {
        /// <summary>
        /// Pairs a Ladybug property with a float value in a form BinaryFormatter can serialize.
        /// </summary>
        [Serializable]
        public class SerializableSetLadybugProperty
        {
            public LadybugProperty property;
            public float value;
        }
        [Serializable]
        public struct SerializebleLadybugImages
        {
            public Bitmap[] cams;
        }

        /// <summary>
        /// Grid size of the 3D map sampled per camera: 64 columns by 48 rows of points, which gives
        /// 63 by 47 quads (2961) in each camera mesh.
        /// </summary>
        private const uint MESH_COLS = 64;
        private const uint MESH_ROWS = 48;

        /// <summary>
        /// Native block copy that GetLadybugMask uses to move raw mask bytes into an Emgu image
        /// buffer.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        /// <summary>
        /// Turns any status other than LADYBUG_OK into an Exception whose message is the enum name.
        /// </summary>
        public static void handleError(LadybugError error)
        {
            if (error != LadybugError.LADYBUG_OK)
            {
                throw new Exception(error.ToString());
            }
        }

        /// <summary>
        /// Serializes the image into a fresh memory stream and returns its bytes;
        /// DeserializeFromByteArray reverses it.
        /// </summary>
        public static byte[] SerializeToByteArray(SerializableLadybugImage img)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                System.Runtime.Serialization.IFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Serialize(ms, img);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Writes at the stream's current position and leaves the stream open, so the caller keeps
        /// ownership and disposes it.
        /// </summary>
        public static void SerializeToStream(SerializableLadybugImage img, Stream stream)
        {
            System.Runtime.Serialization.IFormatter bf = new
                     System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Serialize(stream, img);
        }

        /// <summary>
        /// Reads one object from the stream's current position. The cast throws
        /// InvalidCastException if the serialized object is not a SerializableLadybugImage.
        /// </summary>
        public static SerializableLadybugImage DeserializeFromStream(Stream stream)
        {
            System.Runtime.Serialization.IFormatter bf = new
                     System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            return (SerializableLadybugImage)bf.Deserialize(stream);
        }

        public static SerializableLadybugImage DeserializeFromByteArray(byte[] data)
        {
            using (var ms = new System.IO.MemoryStream(data))
            {
                System.Runtime.Serialization.IFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                return (SerializableLadybugImage)bf.Deserialize(ms);
            }
        }

        /// <summary>
        /// A context and a stream context must be created, and the stream opened, before the
        /// overload below can read calibration. The finally block destroys the stream context
        /// before the main context, whether or not building succeeds.
        /// </summary>
        public static CameraWindowConfiguration CreateLadybugConfiguration(String pgrFileName)
        {
            IntPtr context;
            LadybugError error = Ladybug.CreateContext(out context);
            handleError(error);
            IntPtr streamContext;
            error = Ladybug.CreateStreamContext(out streamContext);
            handleError(error);
            error = Ladybug.InitializeStreamForReading(streamContext, pgrFileName, false);
            handleError(error);

            try
            {
                return LadyBugUtils.CreateLadybugConfiguration(context, streamContext);
            }
            finally
            {
                Ladybug.DestroyStreamContext(ref streamContext);
                Ladybug.DestroyContext(ref context);
            }
        }

        /// <summary>
        /// Writes the stream's embedded configuration to a temporary file and loads it into the
        /// context. It then reads the next image from the stream so that image's column and row
        /// counts can size the masks and 3D maps.
        /// </summary>
        public static CameraWindowConfiguration CreateLadybugConfiguration(IntPtr context, IntPtr streamContext)
        {
            var configFile = Path.GetTempFileName();
            LadybugError error = Ladybug.GetStreamConfigFile(streamContext, configFile);
            handleError(error);

            error = Ladybug.LoadConfig(context, configFile);
            handleError(error);

            LadybugImage image;
            error = Ladybug.ReadImageFromStream(streamContext, out image);
            handleError(error);

            var config = CreateLadybugConfiguration(context, ref image);
            config.Name = "LB Configuration";
            config.Description = "Standard 6 camera setup configuration for the LB camera.";
            return config;
        }

        /// <summary>
        /// Needs a context with calibration already loaded. Cameras 0 to 5 become windows "Camera
        /// 1" to "Camera 6" with StreamIndex 1 to 6, and DrawingOrder copies StreamIndex.
        /// </summary>
        public static CameraWindowConfiguration CreateLadybugConfiguration(IntPtr context, ref LadybugImage image)
        {
            var returnValue = new Data.Types.CameraWindowConfiguration();

            // Alpha masks have to be set up at the image size before GetAlphaMask can return them
            // for each camera.
            var error = Ladybug.InitializeAlphaMasks(context, image.uiCols, image.uiRows, false);
            handleError(error);

            GetLadybugMask(context, 0, image.uiCols, image.uiRows);

            for (uint i = 0; i < 6; ++i)
            {
                var window = new Data.Types.CameraWindow();
                window.ID = "Camera " + (i + 1);
                window.StreamIndex = 1 + (int)i;
                window.DrawingOrder = window.StreamIndex;

                var mesh = GetLadybugMesh(context, i, MESH_COLS, MESH_ROWS, image.uiCols, image.uiRows);

                window.Mask = GetLadybugMask(context, i, image.uiCols, image.uiRows).Bitmap;
                window.Mesh = mesh;
                returnValue.CameraWindows.Add(window);
            }
            return returnValue;
        }

        /// <summary>
        /// Builds a quad list from the row-major point grid, where point (r, c) sits at r *
        /// meshCols + c. Each cell adds four vertices in the order top-left, top-right,
        /// bottom-right, bottom-left. The default 64 by 48 grid therefore gives 2961 quads and
        /// 11844 vertices.
        /// </summary>
        private static List<Data.Types.Vertex> GetLadybugMesh(IntPtr context, uint cameraId, uint meshCols, uint meshRows, uint imageCols, uint imageRows)
        {
            var points = GetLadybugPoint3ds(context, cameraId, meshCols, meshRows, imageCols, imageRows);

            var vertices = new List<Data.Types.Vertex>();
            for (int r = 0; r < meshRows - 1; ++r)
                for (int c = 0; c < meshCols - 1; ++c)
                {
                    var p0 = points[r * meshCols + c];
                    var p1 = points[r * meshCols + c + 1];
                    var p2 = points[(r + 1) * meshCols + c + 1];
                    var p3 = points[(r + 1) * meshCols + c];

                    // Texture coordinates span 0 to 1 across the grid: with 64 columns, c = 0
                    // gives u = 0 and c = 63 gives u = 63 / 63 = 1.
                    double p0u = (double)c / (meshCols - 1);
                    double p0v = (double)r / (meshRows - 1);

                    double p1u = (double)(c + 1) / (meshCols - 1);
                    double p1v = (double)r / (meshRows - 1);

                    double p2u = (double)(c + 1) / (meshCols - 1);
                    double p2v = (double)(r + 1) / (meshRows - 1);

                    double p3u = (double)c / (meshCols - 1);
                    double p3v = (double)(r + 1) / (meshRows - 1);

                    var v0 = CreateVertex(p0, p0u, p0v);
                    var v1 = CreateVertex(p1, p1u, p1v);
                    var v2 = CreateVertex(p2, p2u, p2v);
                    var v3 = CreateVertex(p3, p3u, p3v);

                    vertices.Add(v0);
                    vertices.Add(v1);
                    vertices.Add(v2);

                    vertices.Add(v3);
                }
            return vertices;
        }

        /// <summary>
        /// Reorders the axes, taking X from the point's Y, Y from its Z and Z from its X, and
        /// narrows the texture coordinates to float.
        /// </summary>
        private static Data.Types.Vertex CreateVertex(LadybugPoint3d p1, double p1u, double p1v)
        {
            return new Data.Types.Vertex { X = p1.fY, Y = p1.fZ, Z = p1.fX, S = (float)p1u, T = (float)p1v };
        }

        private static MeshVertex GetRowColumnVertex(List<MeshVertex> points, int r, int c, int cols)
        {
            return points[r * cols + c];
        }

        /// <summary>
        /// Copies width * height bytes from the native mask into the new single-channel image as
        /// one contiguous block, treating the image buffer as one byte per pixel, row after row.
        /// </summary>
        public static unsafe Image<Gray, byte> GetLadybugMask(IntPtr context, uint camera, uint width, uint height)
        {
            byte* ptr;
            LadybugError error = Ladybug.GetAlphaMask(context, camera, width, height, out ptr);
            handleError(error);

            var image = new Image<Gray, byte>((int)width, (int)height);
            CopyMemory(image.MIplImage.imageData, new IntPtr(ptr), width * height);
            return image;
        }

        /// <summary>
        /// Asks the native API for a meshCols by meshRows 3D map of the camera's image and copies
        /// the whole point array into managed memory. It then unmarshals each point-sized chunk
        /// into a LadybugPoint3d, keeping row-major order.
        /// </summary>
        private static unsafe Decoding.Ladybug.LadybugPoint3d[] GetLadybugPoint3ds(IntPtr context, uint cameraId, uint meshCols, uint meshRows, uint imageCols, uint imageRows)
        {
            // Create the image point coordinates
            var sizeofmatrix3f = Marshal.SizeOf(typeof(LadybugPoint3d));
            var result = new LadybugPoint3d[meshRows * meshCols];

            LadybugImage3d* image3dMap;
            var error = Ladybug.Get3dMap(context, cameraId, 
                meshCols, meshRows, 
                imageCols, imageRows, 
                false, 
                out image3dMap);
            
            handleError(error);

            var dataBytes = new byte[meshRows * meshCols * sizeofmatrix3f];
            Marshal.Copy(new IntPtr(image3dMap->ppoints), dataBytes, 0, (int)(meshRows * meshCols * sizeofmatrix3f));

            var ms = new MemoryStream(dataBytes);
            var br = new BinaryReader(ms);

            for (int i = 0; i < result.Length; ++i)
            {
                var bytes = br.ReadBytes(sizeofmatrix3f);
                // Each chunk is pinned only while PtrToStructure reads it and is freed right
                // after.
                var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                result[i] = (LadybugPoint3d)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(LadybugPoint3d));
                handle.Free();
            }

            br.Close();
            ms.Dispose();
            
            return result;
        }
    }
}
