/*
 * Labels index signals as video, GPS or unknown and records each label under the signal name.
 * Label first inspects content: it fetches a few stored objects through the protobuf reader and
 * votes on their codec major types. When that gives UNKNOWN, it falls back to keyword and digit
 * matching on the name. Resolve and Resolved answer from the recorded labels, and Dispose releases
 * the reader only when this instance created it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Data;

namespace Telviren.SDK.Data.FileFormat.Protobuf.signals
{
	internal class SignalLabeler : ISignalResolver, IDisposable
	{
		/// <summary>
		/// Only Label fills this, and labeling the same name twice makes Add throw, so each signal
		/// should be labeled once.
		/// </summary>
		private Dictionary<string, SignalType> _resolvedSignals =
			new Dictionary<string, SignalType>();
		
		/// <summary>
		/// These fragments are matched case-insensitively anywhere in the signal name; camera names
		/// and locations are tested before the GPS list, so a name holding words from both becomes
		/// VIDEO.
		/// </summary>
		private List<string> _camNames = new List<string>(new string[] {"sony","arecont","cam","pros","prosilica","ladybug","flir"});
		private List<string> _camLocations = new List<string>(new string[] {"left","right","middle","back","links","rechts","voor","achter"});
		
		
		private List<string> _gps = new List<string>(new [] { "gps", "nmea", "imu","momo","hmr"});
		
		private IRecordingInfo _recordingInfo;
		private ProtobufRecordingObjectReader _reader;

        private bool _disposeReader;

        private int _inspectionLength = 2;

        public SignalLabeler(IRecordingInfo info)
		{
			_recordingInfo = info;
			_reader = new ProtobufRecordingObjectReader(info);

            _disposeReader = true;
		}

		#region Implementation of ISignalResolver

		public SignalType Resolve(string name)
		{
			if (_resolvedSignals.ContainsKey(name))
			{
				return _resolvedSignals[name];
			}

			return SignalType.UNKNOWN;
		}

		/// <summary>
		/// Returns the live dictionary rather than a copy, so labels added later show up in it.
		/// </summary>
		public IDictionary<string, SignalType> Resolved()
		{
			return _resolvedSignals;
		}

		#endregion

        public SignalLabeler(ProtobufRecordingObjectReader reader)
        {
            _reader = reader;  
            _disposeReader = false;
        }

        ~SignalLabeler()
        {
            
        }

        public void Dispose()
        {
            if (_disposeReader)
            {
                _reader.Dispose();
            }
        }

        /// <summary>
        /// A signal that is not a ProtobufIndexSignal makes the cast null; the content check then
        /// fails inside its try and returns UNKNOWN, so the name rules decide. UNKNOWN results are
        /// recorded as well.
        /// </summary>
        public void Label(IIndexSignal signal)
		{
			SignalType res =  Find(signal as ProtobufIndexSignal);

            if (res != SignalType.UNKNOWN)
            {
                signal.SignalType.Add(res);
                _resolvedSignals.Add(signal.Name, res);
            }
			else
			{
				res = Find(signal);
				signal.SignalType.Add(res);
				_resolvedSignals.Add(signal.Name, res);
			}
		}

		/// <summary>
		/// Example: "gps_left" gives VIDEO because locations are tested before GPS words, "imu2"
		/// gives GPS, and "sensor3" matches no list and becomes VIDEO only through its digit.
		/// </summary>
		private SignalType Find(IIndexSignal signal)
		{
            if (signal.Name == null)
                return SignalType.UNKNOWN;
            
			foreach (string name in _camNames)
			{
                if (signal.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return SignalType.VIDEO;
				}
			}

			foreach (string name in _camLocations)
			{
                if (signal.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return SignalType.VIDEO;
				}
			}

			foreach (string name in _gps)
			{
                if (signal.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return SignalType.GPS;
				}
			}

            if (signal.Name.Any(c => Char.IsDigit(c)))
            {
                return SignalType.VIDEO;
            }

			return SignalType.UNKNOWN;
		}

        /// <summary>
        /// Counts codec major types over every data item of up to the first _inspectionLength
        /// objects and maps the most frequent: TEXT to GPS, MEDIA to VIDEO. Example: TEXT 1 and
        /// MEDIA 3 give VIDEO. On a tie Aggregate keeps the later pair in dictionary order, and any
        /// exception yields UNKNOWN.
        /// </summary>
        private SignalType Find(ProtobufIndexSignal signal)
        {
            try
            {
                // Find signal type     
                var histogram = new Dictionary<Codec.CodecType, int>();
                for (int i = System.Math.Min(signal.Count(), _inspectionLength), j = 0; j != i; j++)
                {

                    BaseType obj = _reader.FetchObject(signal.ElementAt(j));
					foreach (ProtocolBuffers.Data.Data data in obj.Data)
					{
						if (data.Metadata != null && data.Metadata.Codec != null)
						{
							var codec = data.Metadata.Codec;
							if (histogram.ContainsKey(codec.MajorType))
							{
								histogram[codec.MajorType]++;
							}
							else
							{
								histogram.Add(codec.MajorType, 1);
							}
						}
					}
                }

                if (histogram.Count > 0)
                {
                    var item = histogram.Aggregate((l, r) => l.Value > r.Value ? l : r);
                    switch (item.Key)
                    {
                        case Codec.CodecType.TEXT:
                            return SignalType.GPS;
                        case Codec.CodecType.MEDIA:
                            return SignalType.VIDEO;
                        default:
                            return SignalType.UNKNOWN;
                    }
                }

                return SignalType.UNKNOWN;
            }
            catch (Exception)
            {
                /* NOP */
                return SignalType.UNKNOWN;
            }
        }

        /// <summary>
        /// Decides from the first data item with codec metadata alone: MEDIA gives VIDEO and
        /// anything else UNKNOWN. Fetch errors are not caught here.
        /// </summary>
        public SignalType Find(IIndexFileEntry signal)
        {
            // Find signal type     
            BaseType obj = _reader.FetchObject(signal);

			foreach (ProtocolBuffers.Data.Data data in obj.Data)
			{
				if (data.Metadata != null && data.Metadata.Codec != null)
				{
					Codec.CodecType t = data.Metadata.Codec.MajorType;

					switch (t)
					{
						case Codec.CodecType.MEDIA:
							return SignalType.VIDEO;
						default:
							return SignalType.UNKNOWN;
					}
				}
			}
            return SignalType.UNKNOWN;
        }
	}
}
