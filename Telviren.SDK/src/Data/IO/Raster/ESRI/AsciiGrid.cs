/*
 * Reads an ASCII grid raster in two stages. The constructor parses up to six header lines into
 * nullable fields. Load later reads the samples into a GeneralMatrix. Load does nothing unless
 * ValidHeader is true. HeaderSize records how many leading lines were accepted as header, so Load
 * skips exactly those.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

using GeoAPI.CoordinateSystems;
using Telviren.SDK.Data.Types;
using System.Globalization;


namespace Telviren.SDK.Data.IO.Raster.ESRI
{
	public class AsciiGrid
	{
		/// <summary>
		/// Six lines are enough for ncols, nrows, one x origin, one y origin, cellsize and
		/// nodata_value.
		/// </summary>
		private const int HEADER_LINES = 6;

		public int? NCols { get; private set;}
		public int? NRows { get; private set;}
		public int? HeaderSize {get; private set;}

		public double? CellSize {get; private set; }
		public double? Nodata { get; private set; }

		public double? XLowerLeft { get; private set; }
		public double? YLowerLeft { get; private set; }

		/// <summary>
		/// UNKOWN stays in place until an xll* or yll* header line sets the matching orientation.
		/// </summary>
		public enum Orientation{
			UNKOWN = 0, 
			CENTER = 1,
			CORNER = 2
		}

		public Orientation XOrientation { get; set; }
		public Orientation YOrientation { get; set; }

		public FileInfo GridFile { get; private set; }
		public GeneralMatrix Matrix { get; private set;}


		#region Patterns

		/// <summary>
		/// Splits a line on runs of whitespace, so tabs and repeated spaces both separate tokens.
		/// </summary>
		private static readonly Regex _pattern = new Regex( @"\s+", RegexOptions.Compiled);

		#endregion Patterns

		#region Properties

		/// <summary>
		/// Nodata is not required, so a five-line header without it is still valid.
		/// </summary>
		public bool ValidHeader { 
			get{
				return NCols.HasValue &&
					   NRows.HasValue &&
					   HeaderSize.HasValue &&
					   XLowerLeft.HasValue &&
					   YLowerLeft.HasValue &&
					   CellSize.HasValue;
			}
		}

		#region Lock

		object _lock = new Object();

		#endregion Lock

		#endregion Properties

		public AsciiGrid (FileInfo f){
			GridFile = f;
			ParseHeader();
		}

		void ParseHeader(){
			lock( _lock ){
				using (var stream = File.OpenText(GridFile.FullName)) {
					string line = null;
					int header = 0;
					// The loop stops at end of file, after six lines, or at the first line that is
					// not a known two-token key. For a five-line header followed by data, the
					// sixth line has many tokens and is rejected, so HeaderSize stays 5. A
					// malformed number in a header line throws out of the constructor.
					while( (line = stream.ReadLine()) != null && header < HEADER_LINES && ParseHeaderLine(line) ){
						HeaderSize = header + 1;
						header++;
					}
				}
			}
		}

		public bool Load(){
			if ( !ValidHeader ) { return false; }

			// The file is opened again, and its first HeaderSize lines are skipped before the
			// samples are read.
			using (var stream = File.OpenText( GridFile.FullName )) {
				string line ; 

				// skip lines
				for( int i = 0; i < HeaderSize.Value; ++i, stream.ReadLine() );

				int r = 0;
				int c = 0;
				GeneralMatrix matrix = new GeneralMatrix( NRows.Value, NCols.Value );
				int sum = 0;
				try{
					while( (line = stream.ReadLine() ) != null  )
					{
						// A line with leading or trailing whitespace splits into empty tokens,
						// which are skipped.
						foreach( var sample in _pattern.Split(line).Where( s => s.Length != 0 ) )
						{
							var val = double.Parse( sample, CultureInfo.InvariantCulture );

							// Samples fill the matrix row by row, whatever the line breaks. With
							// NCols 3, the fourth value goes to row 1, column 0.
							matrix.A[r][c] = val;

							if( ++c == NCols.Value ){
								r += 1;
								c = 0;
							}
							sum += 1;
						}
					}
				}catch( Exception ){
					// Any exception while parsing or storing a sample returns false and leaves
					// Matrix as it was.
					return false;
				}

				// Matrix is assigned before the count check. A file with too few samples therefore
				// leaves its partly filled matrix in Matrix while Load returns false. For a 2 by 3
				// grid exactly 6 samples are needed.
				Matrix = matrix;
				return sum == NRows * NCols;
			}
		}

		bool ParseHeaderLine(string line){
			// Keys are compared in lower case, so NCOLS and ncols both match. Only the two counts
			// are parsed without invariant culture. Empty tokens from leading or trailing
			// whitespace are skipped.
			var header = _pattern.Split(line).Where( s => s.Length != 0 ).Select( x =>  x.ToLowerInvariant()).ToList();
			// A line with any other number of tokens ends the header.
			if( header.Count == 2 ){
				if( "ncols".Equals( header[0] ) ){
					NCols = int.Parse( header[1] );
				}else if( "nrows".Equals( header[0] ) ){
					NRows = int.Parse( header[1] );
				}else if( "cellsize".Equals( header[ 0 ] ) ){
					CellSize = double.Parse( header[ 1 ], CultureInfo.InvariantCulture );
				}else if( "xllcenter".Equals( header[ 0 ] ) ){
					XLowerLeft = double.Parse( header[ 1 ], CultureInfo.InvariantCulture );
					XOrientation = Orientation.CENTER;
				}else if( "yllcenter".Equals( header[ 0 ] ) ){
					YLowerLeft = double.Parse( header[ 1 ], CultureInfo.InvariantCulture );
					YOrientation = Orientation.CENTER;
				}else if( "xllcorner".Equals( header[ 0 ] ) ){
					XLowerLeft = double.Parse( header[ 1 ], CultureInfo.InvariantCulture );
					XOrientation = Orientation.CORNER;
				}else if( "yllcorner".Equals( header[ 0 ] ) ){
					YLowerLeft = double.Parse( header[ 1 ], CultureInfo.InvariantCulture );
					YOrientation = Orientation.CORNER; 
				}else if( "nodata_value".Equals( header[ 0 ] ) ){
					Nodata = double.Parse( header[ 1 ], CultureInfo.InvariantCulture );
				}else{
					return false;
				}
				return true;
			}
			return false;
		}
     }
}
