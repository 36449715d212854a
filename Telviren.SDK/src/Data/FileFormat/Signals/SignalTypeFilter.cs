/*
 * Filters muxed protobuf frames in two ways: it drops frames with no media entry, and it prunes
 * each device's geographic records by NMEA prefix. Filter depends on the labels in SignalResolver,
 * which must be set first. The GeoGraphic overloads use DeviceGeographics, which
 * GeographicFilterValues can build from an XML file; when it is null they do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Telviren.SDK.Data.FileFormat.Signals
{
	internal class SignalTypeFilter
	{
        public ISignalResolver SignalResolver { get; set; }

	    public IDictionary<string, List<string>> DeviceGeographics { get; set; }

	    public List<List<ProtobufIndexEntry>> Filter(
			List<List<ProtobufIndexEntry>> entries)
		{
            // Keeps names labeled anything other than UNKNOWN or GPS; a frame survives when any
            // entry's device is among them.
            var mediaList = (from x in SignalResolver.Resolved() where x.Value != SignalType.UNKNOWN && x.Value != SignalType.GPS select x.Key).ToList();
           
            return (from frame in entries
                    where frame.Any(entry => mediaList.Contains(entry.Device))
                    select frame).ToList();
		}

	    public void GeoGraphic(List<List<ProtobufIndexEntry>> entries)
	    {
            if (DeviceGeographics != null)
                foreach (var frame in entries)
                    foreach (var signal in frame)
			            if (DeviceGeographics.ContainsKey(signal.Device))
				            FilterGeographic(signal);
	    }

        public void GeoGraphic(List<ICompareableFrame> frames)
        {
            foreach (var frame in frames)
                GeoGraphic(frame);
        }

        public void GeoGraphic(ICompareableFrame frame)
        {
            if (DeviceGeographics != null)
                foreach (var signal in frame.Entries)
                    if (DeviceGeographics.ContainsKey(signal.Device))
                        FilterGeographic((ProtobufIndexEntry)signal);
        }

	    private void FilterGeographic(ProtobufIndexEntry signal)
	    {
	        // The matches are collected into a separate list before removal, so Geographic is not
	        // changed while it is being enumerated.
	        var gps = (from x in signal.Geographic
			        where FilterGeographic(signal.Device, x.Value)
			        select x).ToList();
            gps.ForEach(x => signal.Geographic.Remove(x));
	    }

	    /// <summary>
	    /// Returns true, meaning remove, when the sentence starts with none of the device's
	    /// prefixes, so an empty prefix list removes every record. Example: prefix $GPGGA keeps
	    /// $GPGGA sentences and removes $GPRMC ones.
	    /// </summary>
	    private bool FilterGeographic(string id, Geographic g)
	    {
	        List<string> filter = DeviceGeographics[id ];

	        bool result = true;
	        foreach (string s in filter)
		        if (g.NMEA.StartsWith(s))
		        {
		            result = false;
		            break;
		        }
            return result;
	    }

	    /// <summary>
	    /// Each inner list holds a device name followed by its allowed prefixes. Empty inner lists
	    /// are skipped, a repeated device name makes Add throw, and a missing file returns null.
	    /// </summary>
	    public Dictionary<string, List<string>> GeographicFilterValues(FileInfo file)
	    {
	        Dictionary<string, List<string>> filters = null;

	        if (file.Exists)
	        {
	            filters = new Dictionary<string, List<string>>();

	            XmlSerializer serializer = new XmlSerializer(typeof(List<List<string>>));
	            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
	            using (Stream str = File.OpenRead(file.FullName))
	            using (XmlReader reader = XmlReader.Create(str, settings))
	            {
	                var x = (List<List<string>>) serializer.Deserialize(reader);
	                foreach (List<string> pair in x)
	                {
	                    List<string> gf = new List<string>();
	                    for (int i = 1; i < pair.Count; i++)
	                    {
	                        gf.Add(pair[i]);
	                    }
	                    if (pair.Count > 0)
	                    {
	                        filters.Add(pair[0], gf);
	                    }
	                }
	            }
	        }
	        return filters;
	    }
	}
}
