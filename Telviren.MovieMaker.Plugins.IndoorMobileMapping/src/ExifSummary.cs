/*
 * Pulls GPS altitude, position, time stamp and date from one image's EXIF and derives a project
 * and frame number from them. Valid turns true only when every step has run without throwing.
 */
using System;
using ExifLib;

namespace Telviren.MovieMaker.Plugins.IndoorMobileMapping
{
	public class ExifSummary
	{
		public double Altitude = 0.0;
		public DateTime Date;
		public double[] Latitude;
		public double[] Longitude;
		public bool Valid = false;
		public int ProjectNr = 0;
		public int FrameNr = 0;
		public double[] Timestamp;
		public string Url;

		public ExifSummary(ExifReader reader,string url)
		{
			try
			{
				Valid = false;
				var tagFound = reader.GetTagValue<double>(ExifTags.GPSAltitude, out Altitude);
				tagFound = reader.GetTagValue<double[]>(ExifTags.GPSLongitude, out Longitude);
				tagFound = reader.GetTagValue<double[]>(ExifTags.GPSLatitude, out Latitude);
				tagFound = reader.GetTagValue<double[]>(ExifTags.GPSTimeStamp, out Timestamp);
				tagFound = reader.GetTagValue(ExifTags.DateTime, out Date);

				// The GPS time stamp becomes seconds of the day: 10:15:30 gives 36000 + 900 + 30 =
				// 36930.
				ProjectNr = (int)(3600 * Timestamp[0]) + (int)(60 * Timestamp[1]) + (int)Timestamp[2];
				// The fraction is dropped, so an altitude of 12.7 gives frame 12.
				FrameNr = (int)this.Altitude;
				this.Url = url;
				Valid = true;
			}
			catch (Exception ex)
			{
				Valid = false;
				Console.WriteLine(ex);
			}
		}
	}
}
