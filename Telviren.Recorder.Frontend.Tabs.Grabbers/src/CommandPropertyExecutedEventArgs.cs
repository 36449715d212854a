/*
 * Event data that carries the IProperty whose command was run, so that the grabbers tab presenter
 * can send it to each checked grabber.
 */
#region Using Directives

using Telviren.SDK.Recorder.Interfaces;

#endregion Using Directives

namespace Telviren.Recorder.Frontend.Tabs.Grabbers
{
	public class CommandPropertyExecutedEventArgs : System.EventArgs
	{
		#region Properties

		public IProperty Property { get; private set; }

		#endregion Properties

		#region Constructors

		public CommandPropertyExecutedEventArgs(IProperty property)
		{
			this.Property = property;
		}

		#endregion Constructors
	}
}
