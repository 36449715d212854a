/*
 * Finds recording folders under a directory and turns each into a KML Document of coloured line
 * placemarks. For each folder, the recording's frames are thinned by RamerDouglasPeuker, cut into
 * short line strings and coloured from a fixed palette. Create gathers the documents into one Kml
 * and raises Progress after each folder. Write saves a Kml to a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Math.Graph.PointReduction;
using SharpKml.Base;
using SharpKml.Dom;
using SharpKml.Engine;
using System.Drawing;


namespace Telviren.SDK.Data.IO.TelvirenProject
{
    public class TelvirenKmlProjectWriterProgressEventArgs : EventArgs
    {
        public double Progress { get; set; }

        public string Recording { get; set; }
    }

    public class TelvirenKmlProjectWriter
    {

        /// <summary>
        /// The palette holds every KnownColor, sorted by name in descending order, keeping only
        /// colours whose red, green and blue are all below 200, so very light colours drop out. The
        /// query is lazy and is evaluated again each time it is enumerated.
        /// </summary>
        public static IEnumerable<Color> GetUniqueRandomColor()
        {

            KnownColor[] all = (KnownColor[])Enum.GetValues(typeof(KnownColor));


            return all.Select(x => Color.FromKnownColor(x))
                      .OrderByDescending(x => x.Name)
                      .Where(x => x.R < 200 && x.B < 200 && x.G < 200);

        }

        /// <summary>
        /// Writes the overlay as TelvirenProject.kml in the given directory. FileMode.Create
        /// overwrites any existing file.
        /// </summary>
        public static void Write(DirectoryInfo dir, Kml k)
        {
            KmlFile kmldoc = KmlFile.Create(k, false);

            using (FileStream stream = new FileStream(Path.Combine(dir.FullName, "TelvirenProject.kml"), FileMode.Create, FileAccess.ReadWrite))
            {
                kmldoc.Save(stream);
            }
        }



        public event EventHandler<TelvirenKmlProjectWriterProgressEventArgs> Progress;
        /// <summary>
        /// These defaults are used by the one-argument Create.
        /// </summary>
        private const double EPSILON = 0.0005;
        private const int MAX_FRAMES_PER_LINE = 250;

        public Kml Create(DirectoryInfo dir)
        {
            return Create(dir, EPSILON, MAX_FRAMES_PER_LINE);
            
        }

        public Kml Create(DirectoryInfo dir, double epsilon, int maxFramePerLine)
        {
            Document docMain = new Document();
            
            // A recording folder gets one document and one colour.
            var folders = FindValidRecordingFolders(dir.FullName);
            var colors = GetUniqueRandomColor();

            for (var i = 0; i != folders.Count; i++)
            {
                // The index wraps around with modulo, so colours repeat once there are more
                // folders than palette entries.
                docMain.AddFeature(PolygonDocument(new DirectoryInfo(folders[i]), 2, colors.ElementAt(i % colors.Count()), epsilon, maxFramePerLine));

                if(Progress != null)
                    Progress(this, new TelvirenKmlProjectWriterProgressEventArgs() { Progress = i / (double)folders.Count, Recording = folders[i] });
            
            }


            Kml k = new Kml();
            k.Feature = docMain;

            return k;
        }

        private static List<string> FindValidRecordingFolders(string baseDir)
        {
            List<string> folders = new List<string>();
            if (IsValidRecording(baseDir))
            {
                folders.Add(baseDir);
            }
            // All descendants are scanned, so a recording nested inside another recording is
            // listed separately.
            string[] subfolders = Directory.GetDirectories(baseDir, "*", SearchOption.AllDirectories);
            foreach (var subfolder in subfolders)
            {
                if (IsValidRecording(subfolder))
                {
                    folders.Add(subfolder);
                }

            }
            return folders;
        }

        private static ExtendedData FrameToExtendedData(SDK.Interfaces.IFrame f, DirectoryInfo di, Color32? color)
        {
            //create ExtendedData Items
            ExtendedData ed = new ExtendedData();

            //create data Directory
            SharpKml.Dom.Data d = new SharpKml.Dom.Data();
            d.Name = "Directory";
            d.Value = di.FullName;
           
            
            
            //create data Time
            SharpKml.Dom.Data t = new SharpKml.Dom.Data();
            t.Name = "Time";
            // The "o" format writes the timestamp as a round-trip ISO 8601 string.
            t.Value = f.Stamp.ToString("o");

            ed.AddData(d);
            ed.AddData(t);

            return ed;
        }

        private static bool IsValidRecording(string directory)
        {
            //ugly hack to see if we have a recording directory
            Recording tryLoad = new Recording(directory);
            
            DirectoryInfo folder = new DirectoryInfo(directory);
            if (!folder.Exists)
            {
                return false;
            }
            // Names are lowercased, so the checks ignore case.
            var files = folder.GetFiles().Select(x => x.Name.ToLowerInvariant()).ToList();
            if (files.Contains("frames.xml"))
            {
                return true;
            }
            if (files.Contains("index.hrs"))
            {
                return true;
            }
            var fileshorts = files.Select(x => Path.GetFileNameWithoutExtension(x)).ToList();
            foreach (var f in fileshorts)
            {
                // A matching base name is enough, whatever its case. For example, "Cam.IDX" and
                // "cam.dat" both lowercase to "cam", so the folder counts as a recording.
                if (files.Contains(f + ".idx") && files.Contains(f + ".dat"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counter cycles from 0 to size-1. At 0, the previous line is emitted and a new one starts
        /// from the last point, which also counts toward its size. With size 2 and frames f1 to f5,
        /// the lines are f1-f2, f2-f3, f3-f4 and f4-f5. Each line gets the frame that begins the
        /// next line as its data, and the last line gets f5. A single frame produces no placemark.
        /// </summary>
        private static Document PolygonDocument(DirectoryInfo dir, int size, Color col, double epsilon, int maxFramePerLine)
        {
            Recording rec = new Recording(dir);

            Document doc = new Document();
            int counter = 0;
            LineString string_line = null;
            doc.Name = dir.FullName;
            doc.GXBalloonVisibility = true;

            var newArray = RamerDouglasPeuker.Reduce(rec.Frames.Cast<SDK.Interfaces.IFrame>(), epsilon, maxFramePerLine);
            
            Vector lastSegment = null;
            SDK.Interfaces.IFrame lastFrame = null;
            foreach (SDK.Interfaces.IFrame frm in newArray)
            {
                if (counter == 0)
                {
                    if (string_line != null)
                    {
                        AddLinePlacemark(doc, string_line, col, dir, frm);
                    }
                    string_line = new LineString();
                    string_line.Coordinates = new CoordinateCollection();

                    if (lastSegment != null)
                    {
                        string_line.Coordinates.Add(lastSegment);
                        counter++;
                    }
                }
                
                // The altitude is a fixed value, not taken from the frame.
                lastSegment = new Vector(frm.Latitude, frm.Longitude, 30);
                string_line.Coordinates.Add(lastSegment);
                lastFrame = frm;

                counter = (counter + 1) % size; //to remove size 2 linestring errors
            }
            // The line still being built when the frames run out is emitted as the final placemark.
            if (string_line != null && string_line.Coordinates.Count > 1)
            {
                AddLinePlacemark(doc, string_line, col, dir, lastFrame);
            }
            return doc;
        }

        /// <summary>
        /// Adds one finished line as a placemark, with the given frame's data attached.
        /// </summary>
        private static void AddLinePlacemark(Document doc, LineString string_line, Color col, DirectoryInfo dir, SDK.Interfaces.IFrame frm)
        {
            //color magig
            Style lineStyle = new Style();
            lineStyle.Line = new LineStyle();
            // Color32 takes its channels as alpha, blue, green, red. The line is fully opaque in
            // the palette colour.
            lineStyle.Line.Color = new Color32(255, col.B, col.G, col.R);
            lineStyle.Line.Width = 3;

            //point magic
            Placemark point = new Placemark();
            point.Geometry = string_line;

            point.AddStyle(lineStyle);
            point.Name = "Telviren View & Explore Recording";
            point.GXBalloonVisibility = true;
            point.AtomLink = new SharpKml.Dom.Atom.Link();
            // A local directory path becomes a file URI here.
            point.AtomLink.Href = new Uri(dir.FullName);
            doc.AddFeature(point);
            // Last() is the placemark that was just added, so the frame data is attached to that
            // placemark.
            doc.Features.Last().ExtendedData = FrameToExtendedData(frm, dir, lineStyle.Line.Color);
        }
    }


}
