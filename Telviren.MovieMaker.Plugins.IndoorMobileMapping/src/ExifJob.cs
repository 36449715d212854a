/*
 * Scans a directory tree for JPEG files as the DoWork handler of a BackgroundWorker. It reads each
 * file's EXIF through ExifSummary and keeps the valid summaries in Data, keyed by full path. Data
 * is filled on the worker thread, so it is read once the run has completed.
 */
using ExifLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Telviren.MovieMaker.Plugins.IndoorMobileMapping
{
	public class ExifJob
	{
		private DirectoryInfo _dir;
		private BackgroundWorker _worker;
		private Dictionary<string, ExifSummary> _data;

		public Dictionary<string, ExifSummary> Data => _data;

		public ExifJob(DirectoryInfo info,BackgroundWorker worker)
		{
			_dir = info;
			_worker = worker;
			_data = new Dictionary<string, ExifSummary>();
		}

		public void DoWork(object sender, DoWorkEventArgs e)
		{
			// The extension test lowercases the path, so ".JPG" and ".Jpeg" match too.
			var files = Directory.EnumerateFiles(_dir.FullName,"*.*",SearchOption.AllDirectories)
				.Where(s => s.ToLower().EndsWith(".jpeg") || s.ToLower().EndsWith(".jpg"));
			var progress = 0.0;
			var total = files.Count();
			foreach (var file in files)
			{
				// A file whose EXIF cannot be read, or lacks a GPS tag, is logged and left out of
				// Data.
				try
				{
					var reader = new ExifReader(file);
					var summary = new ExifSummary(reader,file);
					if (summary.Valid)
						_data.Add(file,summary);
				}
				catch(Exception ex)
				{
					Console.WriteLine(ex);
				}
				progress++;
				
			}
			// One report follows the loop: 40 files read gives 40 / 40 * 100 = 100.
			if (total > 0)
				_worker.ReportProgress( (int)((progress / total) * 100.0) );
		} 

    }
}
