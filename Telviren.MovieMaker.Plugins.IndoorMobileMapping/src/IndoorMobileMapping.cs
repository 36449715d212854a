/*
 * Exported through MEF as an import plugin that offers exactly one import method, the JPEG one.
 */
using Telviren.Interfaces;
using System.Collections.Generic;

namespace Telviren.MovieMaker.Plugins.IndoorMobileMapping
{
	[System.ComponentModel.Composition.Export(typeof(IImportPlugin))]
	public class IndoorMobileMapping : IImportPlugin
	{
		public IEnumerable<IImportMethod> GetImportMethods()
		{
			yield return new IndoorMobileMappingImportMethod();
		}
	}
}
