/*
 * Holds the EXIF summaries that share one ProjectNr, filled by the dialog when it groups a read.
 */
using System.Collections.Generic;
using Telviren.MovieMaker.Plugins.IndoorMobileMapping;

namespace Telviren.MovieMaker.Plugins.IndoorMobileMapping
{
	public class MobileMappingProject
	{
		public List<ExifSummary> exifs = new List<ExifSummary>();
		public int ProjectNr;

		public MobileMappingProject(int nr)
		{
			ProjectNr = nr;
		}
	}
}
