/*
 * Import method that only shows the mapping dialog. ShowInitialGUI reports whether the dialog
 * closed with OK, and Run always throws NotSupportedException.
 */
using System;
using System.Windows.Forms;
using Telviren.Interfaces;

namespace Telviren.MovieMaker.Plugins.IndoorMobileMapping
{
	public class IndoorMobileMappingImportMethod : IImportMethod
	{
		public string Name
		{
			get { return "Indoor Mobile Mapping (JPEG) import"; }
		}

		public bool ShowInitialGUI()
		{
			IndoorMobileMappingDialog diag = new IndoorMobileMappingDialog();
			if (diag.ShowDialog() == DialogResult.OK)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public void Run(IImportMethodContext context)
		{
			throw new NotSupportedException();
		}
	}
}
