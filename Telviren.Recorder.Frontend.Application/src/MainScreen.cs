using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Interfaces.Enumerations;
using WeifenLuo.WinFormsUI.Docking;

namespace Telviren.Recorder.Frontend.Application
{
	/// <summary>
	/// The main window: the tabs docked in a dock panel, the button bar of the selected tab below
	/// them, and a tool bar with the options button and the recorder's state.
	/// </summary>
	public class MainScreen : Form, IView
	{
		private readonly Application _application;
		private readonly MainScreenPresenter _presenter;
		private readonly DockPanel _dockPanel;
		private readonly Panel _buttonBarPanel;
		private readonly ToolStripLabel _recorderStateLabel;
		private bool _buttonBarVisible = true;

		public event EventHandler Initialized;
		public event EventHandler<TabEventArgs> SelectedTabChanged;
		public event EventHandler OptionsClicked;

		public MainScreen(Application application)
		{
			_application = application;
			Size = new Size(1024, 768);

			_dockPanel = new DockPanel { Dock = DockStyle.Fill, DocumentStyle = DocumentStyle.DockingWindow };
			_dockPanel.Theme = new VS2005Theme();
			_dockPanel.Theme.Extender.FloatWindowFactory = new PropertyCopyingFloatWindow(this);
			_dockPanel.ActiveContentChanged += (s, e) => OnSelectedTabChanged(_dockPanel.ActiveContent);
			_dockPanel.ActiveDocumentChanged += (s, e) => OnSelectedTabChanged(_dockPanel.ActiveDocument);

			_buttonBarPanel = new Panel { Dock = DockStyle.Bottom, Height = 100 };

			var toolStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
			var optionsButton = new ToolStripButton("Options");
			optionsButton.Click += (s, e) => { if (OptionsClicked != null) OptionsClicked(this, EventArgs.Empty); };
			_recorderStateLabel = new ToolStripLabel { Alignment = ToolStripItemAlignment.Right };
			toolStrip.Items.Add(optionsButton);
			toolStrip.Items.Add(_recorderStateLabel);

			Controls.Add(_dockPanel);
			Controls.Add(_buttonBarPanel);
			Controls.Add(toolStrip);

			ShowRecorderState(false, PipelineState.NoPipeline, RecordingState.NoPipeline);
			_presenter = new MainScreenPresenter(this, application);
		}

		public IPresenter Presenter
		{
			get { return _presenter; }
		}

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		public bool ButtonBarVisible
		{
			get { return _buttonBarVisible; }
			set
			{
				_buttonBarVisible = value;
				_buttonBarPanel.Visible = value && _buttonBarPanel.Controls.Count > 0;
			}
		}

		/// <summary>
		/// Tabs are created before the main view loads: Initialized first, then Load, then the
		/// application's AfterMainViewLoad.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if (Initialized != null)
			{
				Initialized(this, EventArgs.Empty);
			}
			base.OnLoad(e);
			_application.OnAfterMainViewLoad();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			// Hidden contents are not among the closed form's controls: their tabs' threads end here.
			foreach (var content in _dockPanel.Contents.ToList())
				content.DockHandler.Form.Dispose();
			_application.OnMainViewClosed();
		}

		public void ShowRecorderState(bool connected, PipelineState pipelineState, RecordingState recordingState)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<bool, PipelineState, RecordingState>(ShowRecorderState), connected, pipelineState, recordingState);
				return;
			}

			_recorderStateLabel.Text = connected
				? string.Format("Recorder connected - pipeline: {0}, recording: {1}", pipelineState, recordingState)
				: "Recorder disconnected";
			_recorderStateLabel.ForeColor = !connected ? Color.DarkRed : recordingState == RecordingState.Recording ? Color.DarkGreen : SystemColors.ControlText;
		}

		public void AddTab(ITab tab)
		{
			CreateContent(tab).Show(_dockPanel, DockState.Document);
		}

		private DockContent CreateContent(ITab tab)
		{
			var content = new TabContent { Text = tab.Header, TabText = tab.Header, Tag = tab, CloseButtonVisible = false, Font = Font };
			tab.TabControl.Dock = DockStyle.Fill;
			content.Controls.Add(tab.TabControl);
			// A pane shows the content whose tab was clicked; under Mono the dock panel's active
			// content does not follow the clicks.
			content.VisibleChanged += (s, e) => { if (content.Visible) OnSelectedTabChanged(content); };
			return content;
		}

		private void OnSelectedTabChanged(IDockContent content)
		{
			var tab = content is DockContent ? ((DockContent)content).Tag as ITab : null;
			if (tab != null && SelectedTabChanged != null)
			{
				SelectedTabChanged(this, new TabEventArgs(tab));
			}
		}

		public void ShowButtonBar(ITab tab)
		{
			_buttonBarPanel.Controls.Clear();
			if (tab != null && tab.BottomBarControl != null)
			{
				tab.BottomBarControl.Dock = DockStyle.Fill;
				_buttonBarPanel.Controls.Add(tab.BottomBarControl);
			}
			ButtonBarVisible = _buttonBarVisible;
		}

		internal void SaveLayout(string path)
		{
			_dockPanel.SaveAsXml(path);
		}

		internal void LoadLayout(string path)
		{
			_presenter.LoadLayout(path);
		}

		/// <summary>
		/// Replaces the tabs with those of the layout file; each is created again by the factory
		/// whose header it was saved under.
		/// </summary>
		public void LoadLayout(string path, IEnumerable<ITabFactory> factories)
		{
			foreach (var content in _dockPanel.Contents.ToList())
			{
				content.DockHandler.DockPanel = null;
				((Form)content).Close();
			}
			ShowButtonBar(null);

			_dockPanel.LoadFromXml(path, persistString =>
			{
				var factory = factories.FirstOrDefault(x => x.Header == persistString);
				var tab = factory != null ? factory.CreateTab(_application) : null;
				if (tab == null || tab.TabControl == null)
				{
					return null;
				}
				tab.Factory = factory;
				return CreateContent(tab);
			});
		}

		public void MoveToScreen(Screen screen)
		{
			if (screen != null && !screen.Bounds.Contains(Bounds.Location))
			{
				StartPosition = FormStartPosition.Manual;
				Location = screen.WorkingArea.Location;
			}
		}

		public void SetWindowState(Interfaces.WindowState windowState)
		{
			if (windowState == Interfaces.WindowState.Fullscreen)
			{
				FormBorderStyle = FormBorderStyle.None;
			}
			WindowState = windowState == Interfaces.WindowState.Normal ? FormWindowState.Normal : FormWindowState.Maximized;
		}

		/// <summary>
		/// A tab's dock content; the layout file names it by the tab's header.
		/// </summary>
		private class TabContent : DockContent
		{
			protected override string GetPersistString()
			{
				return ((ITab)Tag).Header;
			}
		}
	}
}
