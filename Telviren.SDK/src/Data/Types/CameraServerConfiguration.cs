/*
 * Holds a camera server setup that is stored as XML through XmlSerializer. CreateFromFile
 * deserializes a file and records its path in FileLocation. When any camera window has an empty
 * mesh, it rereads the same file with XPath to fill the meshes from MeshVertex elements. Both Save
 * overloads serialize the whole object graph, and the file variant first keeps a timestamped copy
 * of the file it replaces. GetStreamIDs and GetStreamIndices flatten every window of every server,
 * in server order and then window order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Types
{
    [Serializable]
    public class CameraServerConfiguration : ICameraServerConfiguration
    {
        #region Public properties

        public string Name { get; set; }

        public string Description { get; set; }

        public List<CameraServer> CameraServers { get; set; }

        #endregion Public properties

        #region Methods

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public CameraServerConfiguration()
        {
            // A new instance starts with an empty list, so AddCameraServer and the stream lookups
            // can run before anything is added.
            this.CameraServers = new List<CameraServer>();
        }

        public decimal? GlobalYaw { get; set; }

        public decimal? GlobalPitch { get; set; }

        public decimal? GlobalRoll { get; set; }

        public decimal? CameraHeight { get; set; }

        public decimal? LeverArmX { get; set; }

        public decimal? LeverArmY { get; set; }

        public decimal? LeverArmZ { get; set; }

        /// <summary>
        /// Loads a configuration from file
        /// </summary>
        /// <param name="file">Configuration file</param>
        /// <returns>CameraServerConfiguration</returns>
        public static CameraServerConfiguration CreateFromFile(string file)
        {
            XmlSerializer x = new XmlSerializer(typeof(CameraServerConfiguration));
            try
            {
                using (FileStream reader = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var configuration = x.Deserialize(reader) as CameraServerConfiguration;
                    // FileLocation is XmlIgnore, so it is set here after deserialization rather
                    // than read from the file.
                    configuration.FileLocation = file;

                    if (!configuration.ContainsMeshes())
                    {
                        // The conversion result is not checked: when the mesh counts do not match,
                        // the configuration is returned with its empty meshes.
                        configuration.TryLegacyConversion(file);
                    }

                    return configuration;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Appends Save to the end of a stream
        /// </summary>
        /// <param name="configurationToSave">Configuration to Save</param>
        /// <param name="stream">Stream to append to</param>
        public static void Save(CameraServerConfiguration configurationToSave, Stream stream)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CameraServerConfiguration));
                // Writes at the stream's current position and leaves the stream open for the
                // caller.
                serializer.Serialize(stream, configurationToSave);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Saves a configuration to file
        /// </summary>
        /// <param name="configurationToSave">Configuration to Save</param>
        /// <param name="path">File location</param>
        /// <param name="name">Desired configuration name</param>
        public static void Save(CameraServerConfiguration configurationToSave, string path, string name)
        {
            try
            {
                string oldFileName = path + "\\" + name;

                if (File.Exists(oldFileName))
                {
                    // The backup name is the full file name plus ".original." and a yyyyMMddHHmmss
                    // timestamp. Two saves within one second yield the same name, and File.Copy
                    // then throws before the file is rewritten.
                    File.Copy(oldFileName, oldFileName + ".original." + DateTime.Now.ToString("yyyyMMddHHmmss"));
                }

                XmlSerializer serializer = new XmlSerializer(typeof(CameraServerConfiguration));
                // FileMode.Create truncates the existing file, so the copy above must come first
                // to keep the old content.
                FileStream outStream = new FileStream(oldFileName, FileMode.Create);
                serializer.Serialize(outStream, configurationToSave);
                outStream.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public bool ContainsMeshes()
        {
            // Check to see if the meshes are embedded in the file
            var cameraWindows = this.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows);
            // True only when every window has at least one vertex, and also when there are no
            // windows at all. For example, meshes of 40, 0 and 40 vertices give false.
            return !cameraWindows.Any(cw => cw.Mesh.Count == 0);
        }

        public bool TryLegacyConversion(string file)
        {
            var windows = this.CameraServers
                .SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows)
                .ToList();

            XPathDocument doc;
            // DTDs are ignored and no resolver is set, so the reread fetches no external
            // resources.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (XmlReader xmlReader = XmlReader.Create(file, settings))
            {
                doc = new XPathDocument(xmlReader);
            }
            XPathNavigator nav = doc.CreateNavigator();
            string xpath = "//Mesh";
            XPathNodeIterator iterator = nav.Select(xpath);
            // Every Mesh element anywhere in the document is counted. Windows and elements are
            // paired by position, so a count mismatch returns false and leaves all meshes
            // unchanged.
            if (iterator.Count != windows.Count)
            {
                return false; // Bail out
            }
            int index = 0;
            while (iterator.MoveNext())
            {
                XPathNavigator found = iterator.Current;
                // The i-th Mesh element in document order replaces the mesh of the i-th window in
                // server-then-window order, overwriting meshes that were already filled.
                windows[index].Mesh = ConvertLegacyMesh(found);
                index++;
            }

            return true;
        }

        private static List<Vertex> ConvertLegacyMesh(XPathNavigator meshNode)
        {
            List<Vertex> mesh = new List<Vertex>();
            var iterator = meshNode.Select("MeshVertex");
            while (iterator.MoveNext())
            {
                // A MeshVertex without a Coord child converts to null, and that null is added to
                // the list as is.
                mesh.Add(ConvertLegacyMeshVertex(iterator.Current));
            }
            return mesh;
        }

        private static Vertex ConvertLegacyMeshVertex(XPathNavigator meshVertex)
        {
            var coordNodeIt = meshVertex.Select("Coord");
            if (coordNodeIt.MoveNext())
            {
                var it = coordNodeIt.Current.Select("X");
                it.MoveNext();
                // X, Y and Z come from the Coord child, while U and V below are read from the
                // MeshVertex node itself; each is read as a double and narrowed to float.
                var x = (float)it.Current.ValueAsDouble;

                it = coordNodeIt.Current.Select("Y");
                it.MoveNext();
                var y = (float)it.Current.ValueAsDouble;

                it = coordNodeIt.Current.Select("Z");
                it.MoveNext();
                var z = (float)it.Current.ValueAsDouble;

                it = meshVertex.Select("U");
                it.MoveNext();
                var u = (float)it.Current.ValueAsDouble;

                it = meshVertex.Select("V");
                it.MoveNext();
                var v = (float)it.Current.ValueAsDouble;

                return new Vertex(x, y, z, u, v);
            }

            return null;
        }

        #endregion Methods

        #region ICameraServerConfiguration Members

        [XmlIgnore]
        public string FileLocation { get; set; }

        IEnumerable<Interfaces.ICameraServer> ICameraServerConfiguration.CameraServerCollection
        {
            get { return this.CameraServers.Cast<Interfaces.ICameraServer>(); }
        }

        public void AddCameraServer(ICameraServer cameraServer)
        {
            // Other ICameraServer implementations are ignored without an error, because the list
            // holds only CameraServer.
            if (cameraServer is CameraServer)
            {
                this.CameraServers.Add((CameraServer)cameraServer);
            }
        }

        #endregion ICameraServerConfiguration Members

        public List<string> GetStreamIDs()
        {
            var toReturn = new List<string>();
            foreach (ICameraServer cs in this.CameraServers)
            {
                // Reads through the interface views and yields one entry per window, with
                // duplicates kept.
                var cws = cs.CameraWindowConfig.CameraWindowCollection;
                foreach (ICameraWindow cw in cws)
                {
                    toReturn.Add(cw.ID);
                }
            }
            return toReturn;
        }

        public List<int> GetStreamIndices()
        {
            // Same traversal as GetStreamIDs, so the two lists line up entry by entry.
            var toReturn = new List<int>();
            foreach (ICameraServer cs in this.CameraServers)
            {
                var cws = cs.CameraWindowConfig.CameraWindowCollection;
                foreach (ICameraWindow cw in cws)
                {
                    toReturn.Add(cw.StreamIndex);
                }
            }
            return toReturn;
        }
    }
}
