// Stand-in recorder server: the grabber and pipeline component plug-ins that it offers, with
// their properties, suggested values and PNG icons.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Telviren.Recorder.ControlMessages;
using GrabberValueType = Telviren.Recorder.ControlMessages.GrabberPropertyDefinition.GrabberPropertyValueType;
using ComponentValueType = Telviren.Recorder.ControlMessages.PipelineComponentPropertyDefinition.PipelineComponentPropertyValueType;

namespace Telviren.Stubs.RecorderServer
{
    internal static class Plugins
    {
        public static readonly List<GrabberPlugin> Grabbers = new List<GrabberPlugin>
        {
            Grabber("Camera", "Camera", GrabberPlugin.GrabberType.CAMERA, Color.SteelBlue, 1,
                Property("FrameRate", GrabberValueType.DOUBLE, PropertyAvailability.ReadWrite, "5"),
                Property("Exposure", GrabberValueType.INTEGER, PropertyAvailability.ReadWrite, "10000"),
                Property("Trigger", GrabberValueType.COMMAND, PropertyAvailability.Runtime, "1")),
            Grabber("NMEA", "GPS receiver (NMEA)", GrabberPlugin.GrabberType.NMEA, Color.SeaGreen, 0,
                Property("Port", GrabberValueType.STRING, PropertyAvailability.Normal, null, true),
                Property("BaudRate", GrabberValueType.INTEGER, PropertyAvailability.Normal, "4800", false, "4800", "9600", "38400")),
            Grabber("IMU", "Inertial sensor", GrabberPlugin.GrabberType.SENSOR, Color.DarkOrange, 0,
                Property("Rate", GrabberValueType.INTEGER, PropertyAvailability.ReadWrite, "10")),
            Grabber("Audio", "Microphone", GrabberPlugin.GrabberType.AUDIO, Color.MediumPurple, 0,
                Property("SampleRate", GrabberValueType.INTEGER, PropertyAvailability.Normal, "8000")),
            Grabber("PTZ", "Pan-tilt-zoom head", GrabberPlugin.GrabberType.PTZ, Color.IndianRed, 0,
                Property("Address", GrabberValueType.STRING, PropertyAvailability.Normal, "1")),
            Grabber("Action", "Action (marks the recording)", GrabberPlugin.GrabberType.SENSOR, Color.Crimson, 0,
                Property("Trigger", GrabberValueType.COMMAND, PropertyAvailability.Runtime, "1")),
            Grabber("Arduino", "Arduino trigger board", GrabberPlugin.GrabberType.SENSOR, Color.Teal, 0,
                Property("Type", GrabberValueType.STRING, PropertyAvailability.Normal, "Trigger_1"),
                Property("Mode", GrabberValueType.INTEGER, PropertyAvailability.ReadWrite, "1"),
                Property("Frequency", GrabberValueType.INTEGER, PropertyAvailability.ReadWrite, "10"),
                Property("SerialNmeaOutput", GrabberValueType.BOOLEAN, PropertyAvailability.ReadWrite, "0"),
                Property("TriggerCountThreshold", GrabberValueType.INTEGER, PropertyAvailability.ReadWrite, "0"),
                Property("SystemCoordinate", GrabberValueType.BOOLEAN, PropertyAvailability.ReadWrite, "0")),
            Grabber("Serial-Sensor", "Serial sensor", GrabberPlugin.GrabberType.SENSOR, Color.Olive, 0,
                Property("Rate", GrabberValueType.INTEGER, PropertyAvailability.ReadWrite, "10")),
        };

        public static readonly List<PipelineComponentPlugin> Components = new List<PipelineComponentPlugin>
        {
            Component("GrabberReader", "Grabber reader", false, true, Color.Gray,
                ComponentProperty("GrabberName", ComponentValueType.STRING, true, null)),
            Component("FileWriter", "File writer", true, false, Color.DimGray,
                ComponentProperty("Directory", ComponentValueType.DIRECTORY, true, null),
                ComponentProperty("Device", ComponentValueType.STRING, false, null),
                ComponentProperty("MaximumFileSize", ComponentValueType.FILESIZE, false, "1073741824"),
                ComponentProperty("RecordingLocationId", ComponentValueType.INTEGER, false, null),
                ComponentProperty("RecordingLocation", ComponentValueType.STRING, false, null)),
            Component("Delay", "Delay", true, true, Color.Goldenrod,
                ComponentProperty("Delay", ComponentValueType.INTEGER, false, "0"),
                ComponentProperty("Group", ComponentValueType.INTEGER, false, "0")),
            Component("TransformOrientation", "Orientation transform", true, true, Color.Teal,
                ComponentProperty("Rotate-X", ComponentValueType.DOUBLE, false, "0"),
                ComponentProperty("Rotate-Y", ComponentValueType.DOUBLE, false, "0"),
                ComponentProperty("Rotate-Z", ComponentValueType.DOUBLE, false, "0"),
                ComponentProperty("Invert-X", ComponentValueType.BOOLEAN, false, "0"),
                ComponentProperty("Invert-Y", ComponentValueType.BOOLEAN, false, "0"),
                ComponentProperty("Invert-Z", ComponentValueType.BOOLEAN, false, "0")),
        };

        /// <summary>Serial ports that a grabber's "Port" may take; null for other properties.</summary>
        public static IEnumerable<string> Suggestions(string grabberPlugin, string property)
        {
            var plugin = Grabbers.FirstOrDefault(x => x.Name == grabberPlugin);
            if (plugin == null || !plugin.SupportedProperties.Any(x => x.Name == property && x.HasSuggestionsProvider))
            {
                return null;
            }
            return new[] { "/dev/ttyS0", "/dev/ttyUSB0" };
        }

        /// <summary>The names of the properties that a grabber or component plug-in takes, or null.</summary>
        public static ICollection<string> PropertyNames(string plugin)
        {
            var grabber = Grabbers.FirstOrDefault(x => x.Name == plugin);
            if (grabber != null)
            {
                return grabber.SupportedProperties.Select(x => x.Name).ToList();
            }
            var component = Components.FirstOrDefault(x => x.Name == plugin);
            return component == null ? null : component.SupportedProperties.Select(x => x.Name).ToList();
        }

        /// <summary>The default value of each property of a grabber or component plug-in that has one.</summary>
        public static Dictionary<string, string> Defaults(string plugin)
        {
            var grabber = Grabbers.FirstOrDefault(x => x.Name == plugin);
            if (grabber != null)
            {
                return grabber.SupportedProperties.Where(x => x.DefaultValueSpecified).ToDictionary(x => x.Name, x => x.DefaultValue);
            }
            var component = Components.FirstOrDefault(x => x.Name == plugin);
            return component == null ? new Dictionary<string, string>() : component.SupportedProperties.Where(x => x.DefaultValueSpecified).ToDictionary(x => x.Name, x => x.DefaultValue);
        }

        private static GrabberPlugin Grabber(string name, string displayName, GrabberPlugin.GrabberType type, Color color, int streamIndices, params GrabberPropertyDefinition[] properties)
        {
            var plugin = new GrabberPlugin { Name = name, DisplayName = displayName, CanReceive = false, Type = type, Image = Icon(color) };
            plugin.SupportedProperties.AddRange(properties);
            if (streamIndices > 0)
            {
                plugin.GrabberStreamIndexConfiguration = new GrabberStreamIndexConfigurationMessage { MinimumStreamIndexCount = streamIndices, MaximumStreamIndexCount = streamIndices };
            }
            return plugin;
        }

        private static GrabberPropertyDefinition Property(string name, GrabberValueType type, PropertyAvailability availability, string defaultValue, bool suggestions = false, params string[] validValues)
        {
            var property = new GrabberPropertyDefinition { Name = name, ValueType = type, Required = defaultValue == null, Availability = availability, HasSuggestionsProvider = suggestions };
            if (defaultValue != null)
            {
                property.DefaultValue = defaultValue;
            }
            property.ValidValues.AddRange(validValues);
            return property;
        }

        private static PipelineComponentPlugin Component(string name, string displayName, bool receiving, bool sending, Color color, params PipelineComponentPropertyDefinition[] properties)
        {
            var plugin = new PipelineComponentPlugin { Name = name, DisplayName = displayName, IsReceiving = receiving, IsSending = sending, Image = Icon(color) };
            plugin.SupportedProperties.AddRange(properties);
            return plugin;
        }

        private static PipelineComponentPropertyDefinition ComponentProperty(string name, ComponentValueType type, bool required, string defaultValue)
        {
            var property = new PipelineComponentPropertyDefinition { Name = name, ValueType = type, Required = required };
            if (defaultValue != null)
            {
                property.DefaultValue = defaultValue;
            }
            return property;
        }

        /// <summary>A 32 x 32 PNG: a disc of the plug-in's colour.</summary>
        private static byte[] Icon(Color color)
        {
            using (var bitmap = new Bitmap(32, 32))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(color))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(Color.Transparent);
                graphics.FillEllipse(brush, 2, 2, 28, 28);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
