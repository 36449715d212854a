namespace Telviren.MovieMaker.Utils
{
	/// <summary>
	/// The Exif and GPS tags that Exif reads and writes, with their numbers from the Exif standard.
	/// </summary>
	public enum ExifTag : ushort
	{
		GpsVersionId = 0x0000,
		GpsLatitudeRef = 0x0001,
		GpsLatitude = 0x0002,
		GpsLongitudeRef = 0x0003,
		GpsLongitude = 0x0004,
		GpsAltitudeRef = 0x0005,
		GpsAltitude = 0x0006,
		GpsTimeStamp = 0x0007,
		GpsMapDatum = 0x0012,
		GpsProcessingMethod = 0x001B,
		GpsDateStamp = 0x001D,
		DateTime = 0x0132,
		SubSecTime = 0x9290
	}

	/// <summary>
	/// The TIFF field types of an Exif value.
	/// </summary>
	public enum ExifType : ushort
	{
		Byte = 1,
		Ascii = 2,
		Short = 3,
		Long = 4,
		Rational = 5,
		SByte = 6,
		Undefined = 7,
		SShort = 8,
		SLong = 9,
		SRational = 10,
		Float = 11,
		Double = 12
	}
}
