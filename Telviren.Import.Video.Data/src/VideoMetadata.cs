/*
 * Carries one timestamped set of position, GPS fix and orientation values as plain settable
 * properties behind IVideoMetadata.
 */
using Telviren.Interfaces;
using System;


namespace Telviren.Import.Video.Data
{
	public class VideoMetadata : IVideoMetadata
	{
		public DateTime Stamp { get; set; }
		/// <summary>
		/// Decimal keeps coordinates and angles in exact decimal digits rather than binary floating
		/// point.
		/// </summary>
		public decimal Altitude { get; set; }
		public decimal Latitude { get; set; }
		public decimal Longitude { get; set; }
		public bool Gps_Used { get; set; }
		public int Satellites_Num { get; set; }
		public decimal Roll { get; set; }
		public decimal Azimuth { get; set; }
		public decimal Pitch { get; set; }
		public string NMEA { get; set; }
	}
}
