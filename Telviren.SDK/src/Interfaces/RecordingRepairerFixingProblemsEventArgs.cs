/*
 * Defines event arguments for a recording repair. One lists the found defects and lets a handler
 * set Cancel; the other reports a progress value with a description.
 */
using System;
using Telviren.SDK.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Interfaces
{
	public class RecordingRepairerFixingProblemsEventArgs : EventArgs
	{
		public bool Cancel { get; set; }
		public List<IRecordingStreamDefect> Problems { get; private set; }
		public RecordingRepairerFixingProblemsEventArgs(IEnumerable<IRecordingStreamDefect> problems)
		{
			Cancel = false;
			// Materialises the defects into a new list that handlers can read or change.
			Problems = problems.ToList();
		}
	}

	public class RecordingRepairerProgress : EventArgs
	{
		public double Progress { get; set; }
		public string Description { get; private set; }
		public RecordingRepairerProgress(string description, double progress)
		{
			Description = description;
			Progress = progress;
		}
	}
}
