/*
 * XmlSerializer models for the metadata document read by the converter: a DataPackage holds
 * Dataset items, each Dataset holds Recording items, and each Recording carries position,
 * precision, direction and time values. The element names come from the XmlElement and XmlArray
 * attributes on the properties. XmlRoot on the nested types matters only when a type is serialized
 * on its own. Image has no members, so its elements deserialize to empty objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Telviren.SDK.Math;

namespace Telviren.Import.Cyclomedia
{
    #region Data Package
    [XmlRoot (Namespace = "http://www.cyclomedia.com/", ElementName = "DataPackage")]
    public class DataPackage
    {
        /// <summary>
        /// Reads a "Datasets" wrapper element containing repeated "Dataset" children.
        /// </summary>
        [XmlArrayItem("Dataset", typeof(Dataset))]
        [XmlArray("Datasets")]
        public List<Dataset> Datasets { get; set; }

        /// <summary>
        /// Kept as raw text and never parsed as a date.
        /// </summary>
        [XmlElement("GeneratedAt")]
        public string GeneratedAt { get; set; }
    }
    #endregion

    #region Dataset
    [XmlRoot(ElementName = "Dataset", Namespace = "http://www.cyclomedia.com/")]
    public class Dataset
    {
        [XmlElement("ExpiryPolygon")]
        public string ExpiryPolygon { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Reads a "Recordings" wrapper element with repeated "Recording" children, in document
        /// order, which is also the order in which the converter writes them.
        /// </summary>
        [XmlArrayItem("Recording", typeof(Recording))]
        [XmlArray("Recordings")]
        public List<Recording> Recordings { get; set; }

        [XmlElement("Special")]
        public bool Special { get; set; }

        [XmlElement("Year")]
        public string Year { get; set; }
    }
    #endregion

    #region Recording
    [XmlRoot(ElementName = "Recording", Namespace = "http://www.cyclomedia.com/")]
    public class Recording
    {
        /// <summary>
        /// IsNullable lets the element appear as xsi:nil, which is read as null.
        /// </summary>
        [XmlElement("ExpiredAt", IsNullable = true)]
        public string ExpiredAt { get; set; }

        /// <summary>
        /// The converter adds this to Height for the written position and averages it over all
        /// recordings for the camera height.
        /// </summary>
        [XmlElement("GroundLevelOffset")]
        public double GroundLevelOffset { get; set; }

        [XmlElement("Height")]
        public double Height { get; set; }

        [XmlElement("HeightPrecision")]
        public double HeightPrecision { get; set; }

        [XmlElement("ImageId")]
        public string ImageId { get; set; }

        /// <summary>
        /// Without an XmlArray attribute, the "Images" elements repeat directly under Recording
        /// with no wrapper element.
        /// </summary>
        [XmlElement("Images", typeof(Image))]
        public List<Image> Images { get; set; }

        [XmlElement("Latitude")]
        public double Latitude { get; set; }

        [XmlElement("LatitudePrecision")]
        public double LatitudePrecision { get; set; }

        /// <summary>
        /// Read by the converter as WGS84 degrees and stored at index 0, ahead of latitude.
        /// </summary>
        [XmlElement("Longitude")]
        public double Longitude { get; set; }

        [XmlElement("LongitudePrecision")]
        public double LongitudePrecision { get; set; }

        [XmlElement("Orientation")]
        public double Orientation { get; set; }

        [XmlElement("OrientationPrecision")]
        public double OrientationPrecision { get; set; }

        [XmlElement("ProductType")]
        public string ProductType { get; set; }

        [XmlElement("RecordedAt", typeof(RecordedAt))]
        public RecordedAt RecordedAt { get; set; }

        /// <summary>
        /// The converter adds 90 to this value and takes the result modulo 360 before using it.
        /// </summary>
        [XmlElement("RecorderDirection")]
        public double RecorderDirection { get; set; }

        [XmlElement("RecorderGeneration")]
        public string RecorderGeneration { get; set; }

        [XmlElement("RecordingSystem")]
        public string RecordingSystem { get; set; }

        [XmlElement("SRID")]
        public int SRID { get; set; }

        [XmlElement("SystemCalibration", IsNullable = true)]
        public string SystemCalibration { get; set; }
    }

    #endregion

    #region image
    [XmlRoot("Image")]
    public class Image
    {
    }
    #endregion

    #region recordedAt
    /// <summary>
    /// Pairs a DateTime value with an offset in minutes.
    /// </summary>
    [XmlRoot(ElementName = "RecordedAt", Namespace = "http://schemas.datacontract.org/2004/07/System")]
    public class RecordedAt
    {
        [XmlElement("DateTime")]
        public DateTime DateTime { get; set; }

        [XmlElement("OffsetMinutes")]
        public int OffsetMinutes { get; set; }
    }
    #endregion
}
