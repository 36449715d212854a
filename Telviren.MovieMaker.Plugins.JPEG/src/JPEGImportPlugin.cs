/*
 * Exposes, through an MEF export, one import method that turns folders of JPEG images into
 * recordings.
 */
using System.Collections.Generic;
using Telviren.Interfaces;
using System.ComponentModel.Composition;

namespace Telviren.MovieMaker.Plugins.JPEG
{
	[Export(typeof(IImportPlugin))]
	public class JPEGImportPlugin : IImportPlugin
	{
		public IEnumerable<IImportMethod> GetImportMethods()
		{
			yield return new JPEGImportMethod();
		}
	}
}
