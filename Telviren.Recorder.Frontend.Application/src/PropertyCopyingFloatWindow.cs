/*
 * A factory the docking panel uses to create floating windows, giving each new window the font of
 * the control passed in at construction. Both overloads build the nested FloatWindow subclass,
 * then copy from the source before returning it.
 */
using System;
using WeifenLuo.WinFormsUI.Docking;
using System.Drawing;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Application
{
	class PropertyCopyingFloatWindow : DockPanelExtender.IFloatWindowFactory
	{
		private Control _source;
		public PropertyCopyingFloatWindow(Control source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			_source = source;
		}

		/// <summary>
		/// Only forwards both constructors to the docking library's FloatWindow.
		/// </summary>
		public class FloatWindow : global::WeifenLuo.WinFormsUI.Docking.FloatWindow
		{
			public FloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds) : base(dockPanel, pane, bounds) { }
			public FloatWindow(DockPanel dockPanel, DockPane pane) : base(dockPanel, pane) { }
		}

		public global::WeifenLuo.WinFormsUI.Docking.FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
		{
			FloatWindow result = new FloatWindow(dockPanel, pane, bounds);
			CopyPropertiesFromSource(result);
			return result;
		}

		public global::WeifenLuo.WinFormsUI.Docking.FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane)
		{
			FloatWindow result = new FloatWindow(dockPanel, pane);
			CopyPropertiesFromSource(result);
			return result;
		}

		private void CopyPropertiesFromSource(PropertyCopyingFloatWindow.FloatWindow result)
		{
			// The font is read when each window is created, so a later font change on the source
			// reaches only windows created afterwards.
			result.Font = _source.Font;
		}
	}
}
