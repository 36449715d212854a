using System;
using System.Windows.Forms;
using CommandLine;

using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Networking;

namespace Telviren.Recorder.Frontend.Application
{
	static class Program
	{
		[STAThread]
		static void Main(string[] arguments)
		{
			Options options = new Options();
			var parser = new Parser();
			// The parse result is not checked; options keep their defaults for any arguments that
			// fail to parse.
			parser.ParseArguments(arguments, options);

			// Register crash handler
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			System.Windows.Forms.Application.ThreadException += Application_ThreadException;

			// Enable visual styling
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

			// The client is injected into the composition manager so every imported part shares
			// this single connection.
			IRecorderClient recorderClient = new RecorderClient();

			var compositionManager = new CompositionManager(options);
			compositionManager.InjectInstance(recorderClient);

			// Start the graphical application
			var application = compositionManager.GetInstanceOf<Application>();
			application.MainScreen = new MainScreen(application);
			System.Windows.Forms.Application.Run(application.MainScreen);

			// The client's worker threads keep the process alive until it is disposed.
			((IDisposable)recorderClient).Dispose();
		}

		/// <summary>
		/// Late crash handler when an unhandled exception is received
		/// </summary>
		public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			try
			{
				var ex = (Exception)e.ExceptionObject;
				MessageBox.Show("Whoops! Please contact the developers with the following information:\n\n" + ex.Message + ex.StackTrace, "Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Exit runs in finally, so the application shuts down even if showing the message
				// box fails.
				System.Windows.Forms.Application.Exit();
			}
		}

		/// <summary>
		/// Crash handler for unhandled exceptions on the user interface thread
		/// </summary>
		public static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			// Abort is the default, so the application also exits if the dialog itself throws
			// before returning a choice.
			DialogResult result = DialogResult.Abort;
			try
			{
				result = MessageBox.Show("Whoops! Please contact the developers with the following information:\n\n" + e.Exception.Message + e.Exception.StackTrace, "Application Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
			}
			finally
			{
				// Retry and Ignore both keep the application running; only Abort ends it.
				if (result == DialogResult.Abort)
					System.Windows.Forms.Application.Exit();
			}
		}
	} // Class
} // Namespace
