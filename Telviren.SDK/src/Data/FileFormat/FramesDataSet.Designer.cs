using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat
{
    /// <summary>
    /// The typed half of the frames data set: the Location table (one row per frame) and the Image
    /// table (one row per image, pointing to its frame's GUID), as frames.xml holds them. The
    /// column order is the one FramesWriter and FrameList.ToFramesDataSet add their rows in.
    /// </summary>
    public partial class FramesDataSet : DataSet
    {
        private LocationDataTable _location;
        private ImageDataTable _image;

        public FramesDataSet()
        {
            DataSetName = "FramesDataSet";
            Namespace = "http://tempuri.org/FramesDataSet.xsd";
            _location = new LocationDataTable();
            _image = new ImageDataTable();
            Tables.Add(_location);
            Tables.Add(_image);
        }

        public LocationDataTable Location { get { return _location; } }

        public ImageDataTable Image { get { return _image; } }

        public class LocationDataTable : DataTable, IEnumerable<LocationRow>
        {
            public LocationDataTable()
            {
                TableName = "Location";
                Columns.Add("GUID", typeof(Guid));
                Columns.Add("Lattitude", typeof(double));
                Columns.Add("Longtitude", typeof(double));
                Columns.Add("Stamp", typeof(DateTime));
                Columns.Add("Heading", typeof(double));
                Columns.Add("Altitude", typeof(double));
                Columns.Add("Azimuth", typeof(double));
                Columns.Add("Quality", typeof(double));
                Columns.Add("NumberOfSatallites", typeof(byte));
                Columns.Add("Roll", typeof(double));
                Columns.Add("Pitch", typeof(double));
                Columns.Add("NMEA", typeof(string));
                Columns.Add("Qw", typeof(double));
                Columns.Add("Qx", typeof(double));
                Columns.Add("Qy", typeof(double));
                Columns.Add("Qz", typeof(double));
            }

            public int Count { get { return Rows.Count; } }

            public LocationRow this[int index] { get { return (LocationRow)Rows[index]; } }

            protected override Type GetRowType() { return typeof(LocationRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new LocationRow(builder); }

            protected override DataTable CreateInstance() { return new LocationDataTable(); }

            public IEnumerator<LocationRow> GetEnumerator() { return Rows.Cast<LocationRow>().GetEnumerator(); }

            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        public class LocationRow : DataRow
        {
            internal LocationRow(DataRowBuilder builder) : base(builder) { }

            public Guid GUID { get { return (Guid)this["GUID"]; } set { this["GUID"] = value; } }
            public double Lattitude { get { return (double)this["Lattitude"]; } set { this["Lattitude"] = value; } }
            public double Longtitude { get { return (double)this["Longtitude"]; } set { this["Longtitude"] = value; } }
            public DateTime Stamp { get { return (DateTime)this["Stamp"]; } set { this["Stamp"] = value; } }
            public double Heading { get { return (double)this["Heading"]; } set { this["Heading"] = value; } }
            public double Altitude { get { return (double)this["Altitude"]; } set { this["Altitude"] = value; } }
            public double Azimuth { get { return (double)this["Azimuth"]; } set { this["Azimuth"] = value; } }
            public double Quality { get { return (double)this["Quality"]; } set { this["Quality"] = value; } }
            public byte NumberOfSatallites { get { return (byte)this["NumberOfSatallites"]; } set { this["NumberOfSatallites"] = value; } }
            public double Roll { get { return (double)this["Roll"]; } set { this["Roll"] = value; } }
            public double Pitch { get { return (double)this["Pitch"]; } set { this["Pitch"] = value; } }
            public string NMEA { get { return (string)this["NMEA"]; } set { this["NMEA"] = value; } }
            public double Qw { get { return (double)this["Qw"]; } set { this["Qw"] = value; } }
            public double Qx { get { return (double)this["Qx"]; } set { this["Qx"] = value; } }
            public double Qy { get { return (double)this["Qy"]; } set { this["Qy"] = value; } }
            public double Qz { get { return (double)this["Qz"]; } set { this["Qz"] = value; } }

            public bool IsNMEANull() { return IsNull("NMEA"); }
            public bool IsQwNull() { return IsNull("Qw"); }
            public bool IsQxNull() { return IsNull("Qx"); }
            public bool IsQyNull() { return IsNull("Qy"); }
            public bool IsQzNull() { return IsNull("Qz"); }
        }

        public class ImageDataTable : DataTable, IEnumerable<ImageRow>
        {
            public ImageDataTable()
            {
                TableName = "Image";
                Columns.Add("GUID", typeof(Guid));
                Columns.Add("Location", typeof(Guid));
                Columns.Add("Path", typeof(string));
                Columns.Add("File", typeof(string));
                Columns.Add("Offset", typeof(long));
            }

            public int Count { get { return Rows.Count; } }

            public ImageRow this[int index] { get { return (ImageRow)Rows[index]; } }

            protected override Type GetRowType() { return typeof(ImageRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ImageRow(builder); }

            protected override DataTable CreateInstance() { return new ImageDataTable(); }

            public IEnumerator<ImageRow> GetEnumerator() { return Rows.Cast<ImageRow>().GetEnumerator(); }

            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        public class ImageRow : DataRow
        {
            internal ImageRow(DataRowBuilder builder) : base(builder) { }

            public Guid GUID { get { return (Guid)this["GUID"]; } set { this["GUID"] = value; } }
            public Guid Location { get { return (Guid)this["Location"]; } set { this["Location"] = value; } }
            public string Path { get { return (string)this["Path"]; } set { this["Path"] = value; } }
            public string File { get { return (string)this["File"]; } set { this["File"] = value; } }
            public long Offset { get { return (long)this["Offset"]; } set { this["Offset"] = value; } }
        }
    }
}
