/*
 * Takes a base directory, reads its JPEG EXIF in the background, groups the images into projects
 * by ProjectNr and shows one button per project. Clicking a button writes that project to an
 * "output" subfolder. One _worker field serves both jobs, so a read or write starts only when no
 * job is running. Each completion handler disposes and clears that field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Telviren.MovieMaker.Plugins.IndoorMobileMapping
{
	public partial class IndoorMobileMappingDialog : Form
	{
		/// <summary>
		/// Projects keyed by ProjectNr. Each completed read replaces the projects of the previous
		/// read.
		/// </summary>
		private Dictionary<int, MobileMappingProject> _projects = new Dictionary<int, MobileMappingProject>();
		private BackgroundWorker _worker;
		private ExifJob _exifJob;
		private readonly object _lock = new object();
		private WriteJob _writeJob;

		public IndoorMobileMappingDialog()
		{
			InitializeComponent();
		}

		private void buttonReadBaseDir_Click(object sender, EventArgs e)
		{
			readExif();
		}

		private void readExif()
		{
			// A click while a job is running is ignored, not queued.
			if (_worker == null)
			{
				_worker = new BackgroundWorker();
				_exifJob = new ExifJob(new DirectoryInfo(textBoxBaseDir.Text), _worker);
				_worker.DoWork += _exifJob.DoWork;
				_worker.RunWorkerCompleted += exif_workCompleted;
				_worker.ProgressChanged += worker_ProgressChanged;
				_worker.WorkerSupportsCancellation = true;
				_worker.WorkerReportsProgress = true;
				_worker.RunWorkerAsync();
			}
		}

		private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			progressBar1.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// BackgroundWorker raises this on the thread that started it, here the UI thread, so the
		/// panel can be changed directly.
		/// </summary>
		private void exif_workCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			_worker.Dispose();
			_worker = null;
			lock (_lock)
			{
				_projects.Clear();
				// Disposing a control removes it from its parent's collection, so this loop ends
				// once the panel is empty.
				while (flowLayoutPanel1.Controls.Count > 0)
					flowLayoutPanel1.Controls[0].Dispose();
				foreach (var s in _exifJob.Data)
				{
					MobileMappingProject project = null;
					Console.WriteLine(s.Value.ProjectNr);
					if (!_projects.TryGetValue(s.Value.ProjectNr, out project))
					{
						project = new MobileMappingProject(s.Value.ProjectNr);
						_projects.Add(project.ProjectNr,project);
					}
					project.exifs.Add(s.Value);
				}
				// Every project of this read gets one button.
				foreach (var p in _projects)
					this.addProject(p.Value);
			}
		}

		private void addProject(MobileMappingProject project)
		{
			// Marshals to the UI thread with a blocking Invoke when called from another thread.
			if (this.InvokeRequired)
			{
				MethodInvoker invoker = () => { this.addProject(project); };
				this.Invoke(invoker);
			}
			else
			{
				Button button = new Button();
				button.Text = "Project:" + project.ProjectNr;
				button.Tag = project;
				button.MouseClick += writeProject;
				this.flowLayoutPanel1.Controls.Add(button);
				flowLayoutPanel1.Invalidate();
			}
		}

		private void writeProject(object sender, MouseEventArgs e)
		{
			if (_worker == null)
			{
				Button button = (Button)sender;
				_worker = new BackgroundWorker();
				// The base directory is read again from the text box, so an edit after the read
				// changes the source and output paths. The project comes from the button's Tag.
				_writeJob = new WriteJob(new DirectoryInfo(textBoxBaseDir.Text), new DirectoryInfo(Path.Combine(textBoxBaseDir.Text, "output")), _worker, (MobileMappingProject)button.Tag);
				_worker.DoWork += _writeJob.DoWork;
				_worker.RunWorkerCompleted += write_workCompleted;
				_worker.ProgressChanged += worker_ProgressChanged;
				_worker.WorkerSupportsCancellation = true;
				_worker.WorkerReportsProgress = true;
				_worker.RunWorkerAsync();
			}
		}

		private void write_workCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			_worker.Dispose();
			_worker = null;
		}
	}
}
