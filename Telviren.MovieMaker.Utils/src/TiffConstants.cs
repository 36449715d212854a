using System.Runtime.InteropServices;

namespace Telviren.MovieMaker.Utils
{
	/// <summary>
	/// Tiff images can written in either Intel (little-endian) or Motorola (big-endian) format.
	/// </summary>
	public enum Endianness : ushort
	{
		/// <summary>
		/// Intel TIFF
		/// </summary>
		Intel = 0x4949,

		/// <summary>
		/// Motorola TIFF
		/// </summary>
		Motorola = 0x4D4D
	}

	[StructLayout(LayoutKind.Explicit)]
	public struct SRational
	{
		/// <summary>
		/// Numerator fills bytes 0 to 3 and Denominator bytes 4 to 7, two signed 32-bit values in
		/// order.
		/// </summary>
		[FieldOffset(0)]
		public int Numerator;
		[FieldOffset(4)]
		public int Denominator;
	};
}
