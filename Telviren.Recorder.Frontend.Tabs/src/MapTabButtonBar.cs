/*
 * Provides a single row of image buttons and toggle checkboxes for a map tab, turning clicks into
 * public events and exposing two toggle states to the host. Each click handler re-raises its own
 * event only when a subscriber exists, so the host reacts by subscribing rather than by touching
 * the child controls. The properties move their reads and writes onto the control's UI thread
 * through Invoke or BeginInvoke, and turn a failure into a no-op or false. Button sizes start from
 * the designer values and are replaced by layout settings once an application is supplied, first
 * on construction and again on every resize.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;

#endregion

namespace Telviren.Recorder.Frontend.Tabs
{
	public class MapTabButtonBar : UserControl
	{
		#region Events

		/// <summary>
		/// Each of these events is null until a handler subscribes, and every handler below checks
		/// for null first, so a click with no subscriber does nothing.
		/// </summary>
		public event EventHandler ZoomInButtonClick;

		public event EventHandler ZoomOutButtonClick;

		public event EventHandler DrawingModeButtonClick;

		public event EventHandler EditGeometryPropertiesClick;

		public event EventHandler DeleteButtonClick;

		public event EventHandler OpenButtonClick;

		public event EventHandler SaveButtonClick;

		public event EventHandler RemoveGpsButtonClick;

		#endregion

		#region Properties

		/// <summary>
		/// Write-only: there is no getter, so callers cannot read back whether the selection
		/// buttons are shown.
		/// </summary>
		public bool PolygonEditButtonsVisible
		{
			set
			{
				// Off the UI thread this queues the same setter through BeginInvoke, where
				// InvokeRequired is false. If queueing throws, execution falls through and sets
				// the buttons directly on the calling thread.
				if(InvokeRequired)
				{
					try
					{
						Action act = () => { PolygonEditButtonsVisible = value; };
						BeginInvoke(act);
						return;
					}
					catch
					{
						// Ignore. This can only mean that the application or control owning this control was closed
					}
				}

				// Both selection buttons are always shown or hidden together. They start hidden,
				// so they appear only after a caller sets this to true.
				showEditGeometryDialogButton.Visible = value;
				deleteButton.Visible = value;
			}
		}

		/// <summary>
		/// The box starts checked and has no event handler attached, so callers learn of a change
		/// only by polling this getter.
		/// </summary>
		public bool LockOnPositionChecked
		{
			get
			{
				try
				{
					Func<bool> getProperty = () => lockOnPositionButton.Checked;
					// Invoke runs synchronously and is used even on the UI thread. Any failure,
					// such as a closed control, reads as unlocked (false).
					return (bool)Invoke(getProperty);
				}
				catch(Exception)
				{
					return false;
				}
			}
			set
			{
				try
				{
					Action act = () => { lockOnPositionButton.Checked = value; };
					// This setter is always queued, so a get right after a set can still return
					// the old state.
					BeginInvoke(act);
				}
				catch
				{
					// Ignore. This can only mean that the application or control owning this control was closed
				}
			}
		}

		/// <summary>
		/// Read-only, and no code in this class writes the checkbox, so a change comes from the
		/// user toggling it; each change is also reported through DrawingModeButtonClick.
		/// </summary>
		public bool DrawingMode
		{
			get
			{
				try
				{
					Func<bool> getProperty = () => drawingModeCheckBox.Checked;
					// A failure reads as "not drawing" rather than throwing to the caller.
					return (bool)Invoke(getProperty);
				}
				catch
				{
					// Ignore. This can only mean that the application or control owning this control was closed
					return false;
				}
			}
		}

		#endregion

		#region Methodes
		public MapTabButtonBar()
		{
			InitializeComponent();
		}

		public MapTabButtonBar(IApplication application)
			:this()
		{
			_application = application;
			// Sizes are applied once here because a resize may not happen after construction.
			ResizeButtons();
		}

		/// <summary>
		/// Every resize reapplies the configured sizes, so they override the designer sizes of 131
		/// or 134 by 115.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			ResizeButtons();
		}

		/// <summary>
		/// Every control gets the same width and height. Example: with LayoutButtonWidth 100 and
		/// all nine visible, the row is 9*100 plus margins 3*7+9, giving 930 pixels. With the two
		/// selection buttons hidden it is 7*100 + 3*5+9 = 724, because the auto-sized flow panel
		/// skips hidden controls.
		/// </summary>
		private void ResizeButtons()
		{
			// The parameterless constructor leaves _application null. In that case the designer
			// sizes stay as they are.
			if(_application != null)
			{
				// The settings page is read again for each assignment. A changed setting therefore
				// takes effect on the next resize.
				zoomInButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
				zoomOutButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
				lockOnPositionButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
				drawingModeCheckBox.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
				showEditGeometryDialogButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
				deleteButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
				openButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
				saveButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
				removeGpsButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;

				zoomInButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
				zoomOutButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
				lockOnPositionButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
				drawingModeCheckBox.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
				showEditGeometryDialogButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
				deleteButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
				openButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
				saveButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
				removeGpsButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
			}
		}
		/// <summary>
		/// The event is raised with this as sender and empty args, hiding which inner button was
		/// clicked.
		/// </summary>
		private void zoomOutButton_Click(object sender, EventArgs e)
		{
			if(ZoomOutButtonClick != null)
			{
				ZoomOutButtonClick(this, EventArgs.Empty);
			}
		}

		private void zoomInButton_Click(object sender, EventArgs e)
		{
			if(ZoomInButtonClick != null)
			{
				ZoomInButtonClick(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// This fires on every change of Checked, whether from a click or from code. Unlike the
		/// other handlers, it forwards the checkbox as sender.
		/// </summary>
		private void drawingModeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if(DrawingModeButtonClick != null)
			{
				DrawingModeButtonClick(sender, e);
			}			
		}

		/// <summary>
		/// Like the handlers after it, and unlike the zoom handlers, this one forwards the original
		/// click args, with this as sender.
		/// </summary>
		private void showEditGeometryDialogButton_Click(object sender, EventArgs e)
		{
			if(EditGeometryPropertiesClick != null)
			{
				EditGeometryPropertiesClick(this, e);
			}
		}

		private void deleteButton_Click(object sender, EventArgs e)
		{
			if(DeleteButtonClick != null)
			{
				DeleteButtonClick(this, e);
			}
		}

		private void saveButton_Click(object sender, EventArgs e)
		{
			if(SaveButtonClick != null)
			{
				SaveButtonClick(this, e);
			}
		}

		private void openButton_Click(object sender, EventArgs e)
		{
			if(OpenButtonClick != null)
			{
				OpenButtonClick(this, e);
			}
		}

		private void removeGpsButton_Click(object sender, EventArgs e)
		{
			if(RemoveGpsButtonClick != null)
			{
				RemoveGpsButtonClick(this, e);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The components container holds the tooltip, so disposing it releases the tooltip
			// with the bar.
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Inside the flow panel, the order of Controls.Add sets the left-to-right order, not
		/// Location or TabIndex, and WrapContents false keeps all buttons on one row. The designer
		/// width of 1215 is 2*134 + 7*131 plus 30 of left margins. AutoScaleMode None keeps these
		/// sizes from being scaled by font or DPI.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MapTabButtonBar));
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			this.zoomInButton = new Button();
			this.zoomOutButton = new Button();
			this.lockOnPositionButton = new CheckBox();
			this.drawingModeCheckBox = new CheckBox();
			this.openButton = new Button();
			this.saveButton = new Button();
			this.showEditGeometryDialogButton = new Button();
			this.deleteButton = new Button();
			this.toolTip1 = new ToolTip(this.components);
			this.removeGpsButton = new Button();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.BackColor = SystemColors.Control;
			this.flowLayoutPanel1.Controls.Add(this.zoomInButton);
			this.flowLayoutPanel1.Controls.Add(this.zoomOutButton);
			this.flowLayoutPanel1.Controls.Add(this.lockOnPositionButton);
			this.flowLayoutPanel1.Controls.Add(this.drawingModeCheckBox);
			this.flowLayoutPanel1.Controls.Add(this.openButton);
			this.flowLayoutPanel1.Controls.Add(this.saveButton);
			this.flowLayoutPanel1.Controls.Add(this.removeGpsButton);
			this.flowLayoutPanel1.Controls.Add(this.showEditGeometryDialogButton);
			this.flowLayoutPanel1.Controls.Add(this.deleteButton);
			this.flowLayoutPanel1.Location = new Point(0, 0);
			this.flowLayoutPanel1.Margin = new Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new Size(1215, 115);
			this.flowLayoutPanel1.TabIndex = 0;
			this.flowLayoutPanel1.WrapContents = false;
			// 
			// zoomInButton
			// 
			this.zoomInButton.Anchor = AnchorStyles.None;
			this.zoomInButton.BackgroundImage = Properties.Resources.zoom_in_large;
			this.zoomInButton.BackgroundImageLayout = ImageLayout.Zoom;
			this.zoomInButton.Location = new Point(0, 0);
			this.zoomInButton.Margin = new Padding(0);
			this.zoomInButton.Name = "zoomInButton";
			this.zoomInButton.Size = new Size(134, 115);
			this.zoomInButton.TabIndex = 0;
			this.toolTip1.SetToolTip(this.zoomInButton, "Zoom in");
			this.zoomInButton.UseVisualStyleBackColor = true;
			this.zoomInButton.Click += new EventHandler(this.zoomInButton_Click);
			// 
			// zoomOutButton
			// 
			this.zoomOutButton.Anchor = AnchorStyles.None;
			this.zoomOutButton.BackgroundImage = Properties.Resources.zoom_out_large;
			this.zoomOutButton.BackgroundImageLayout = ImageLayout.Zoom;
			this.zoomOutButton.Location = new Point(137, 0);
			this.zoomOutButton.Margin = new Padding(3, 0, 0, 0);
			this.zoomOutButton.Name = "zoomOutButton";
			this.zoomOutButton.Size = new Size(134, 115);
			this.zoomOutButton.TabIndex = 1;
			this.toolTip1.SetToolTip(this.zoomOutButton, "Zoom out");
			this.zoomOutButton.UseVisualStyleBackColor = true;
			this.zoomOutButton.Click += new EventHandler(this.zoomOutButton_Click);
			// 
			// lockOnPositionButton
			// 
			this.lockOnPositionButton.Appearance = Appearance.Button;
			this.lockOnPositionButton.BackgroundImage = Properties.Resources.earth_lock;
			this.lockOnPositionButton.BackgroundImageLayout = ImageLayout.Zoom;
			this.lockOnPositionButton.Checked = true;
			this.lockOnPositionButton.CheckState = CheckState.Checked;
			this.lockOnPositionButton.Location = new Point(274, 0);
			this.lockOnPositionButton.Margin = new Padding(3, 0, 0, 0);
			this.lockOnPositionButton.Name = "lockOnPositionButton";
			this.lockOnPositionButton.Size = new Size(131, 115);
			this.lockOnPositionButton.TabIndex = 3;
			this.toolTip1.SetToolTip(this.lockOnPositionButton, "Lock view on current position");
			this.lockOnPositionButton.UseVisualStyleBackColor = true;
			// 
			// drawingModeCheckBox
			// 
			this.drawingModeCheckBox.Appearance = Appearance.Button;
			this.drawingModeCheckBox.BackgroundImage = Properties.Resources.drawing_utensils;
			this.drawingModeCheckBox.BackgroundImageLayout = ImageLayout.Zoom;
			this.drawingModeCheckBox.Location = new Point(414, 0);
			this.drawingModeCheckBox.Margin = new Padding(9, 0, 0, 0);
			this.drawingModeCheckBox.Name = "drawingModeCheckBox";
			this.drawingModeCheckBox.Size = new Size(131, 115);
			this.drawingModeCheckBox.TabIndex = 4;
			this.toolTip1.SetToolTip(this.drawingModeCheckBox, "Drawing mode");
			this.drawingModeCheckBox.UseVisualStyleBackColor = true;
			this.drawingModeCheckBox.CheckedChanged += new EventHandler(this.drawingModeCheckBox_CheckedChanged);
			// 
			// openButton
			// 
			this.openButton.BackgroundImage = Properties.Resources.folder_document;
			this.openButton.BackgroundImageLayout = ImageLayout.Zoom;
			this.openButton.Location = new Point(548, 0);
			this.openButton.Margin = new Padding(3, 0, 0, 0);
			this.openButton.Name = "openButton";
			this.openButton.Size = new Size(131, 115);
			this.openButton.TabIndex = 7;
			this.toolTip1.SetToolTip(this.openButton, "Load geometries from file");
			this.openButton.UseVisualStyleBackColor = true;
			this.openButton.Click += new EventHandler(this.openButton_Click);
			// 
			// saveButton
			// 
			this.saveButton.BackgroundImage = Properties.Resources.floppy_disk;
			this.saveButton.BackgroundImageLayout = ImageLayout.Zoom;
			this.saveButton.Location = new Point(682, 0);
			this.saveButton.Margin = new Padding(3, 0, 0, 0);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new Size(131, 115);
			this.saveButton.TabIndex = 8;
			this.toolTip1.SetToolTip(this.saveButton, "Save geometries to file");
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += new EventHandler(this.saveButton_Click);
			// 
			// showEditGeometryDialogButton
			// 
			this.showEditGeometryDialogButton.BackgroundImage = Properties.Resources.signal_flag_checkered;
			this.showEditGeometryDialogButton.BackgroundImageLayout = ImageLayout.Zoom;
			this.showEditGeometryDialogButton.Location = new Point(950, 0);
			this.showEditGeometryDialogButton.Margin = new Padding(3, 0, 0, 0);
			this.showEditGeometryDialogButton.Name = "showEditGeometryDialogButton";
			this.showEditGeometryDialogButton.Size = new Size(131, 115);
			this.showEditGeometryDialogButton.TabIndex = 5;
			this.toolTip1.SetToolTip(this.showEditGeometryDialogButton, "Geometry properties");
			this.showEditGeometryDialogButton.UseVisualStyleBackColor = true;
			this.showEditGeometryDialogButton.Visible = false;
			this.showEditGeometryDialogButton.Click += new EventHandler(this.showEditGeometryDialogButton_Click);
			// 
			// deleteButton
			// 
			this.deleteButton.BackgroundImage = Properties.Resources.delete;
			this.deleteButton.BackgroundImageLayout = ImageLayout.Zoom;
			this.deleteButton.Location = new Point(1084, 0);
			this.deleteButton.Margin = new Padding(3, 0, 0, 0);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new Size(131, 115);
			this.deleteButton.TabIndex = 6;
			this.toolTip1.SetToolTip(this.deleteButton, "Delete geometry");
			this.deleteButton.UseVisualStyleBackColor = true;
			this.deleteButton.Visible = false;
			this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
			// 
			// removeGpsButton
			// 
			this.removeGpsButton.BackgroundImage = ((Image)(resources.GetObject("removeGpsButton.BackgroundImage")));
			this.removeGpsButton.BackgroundImageLayout = ImageLayout.Zoom;
			this.removeGpsButton.Location = new Point(816, 0);
			this.removeGpsButton.Margin = new Padding(3, 0, 0, 0);
			this.removeGpsButton.Name = "removeGpsButton";
			this.removeGpsButton.Size = new Size(131, 115);
			this.removeGpsButton.TabIndex = 9;
			this.toolTip1.SetToolTip(this.removeGpsButton, "Delete all GPS tracks");
			this.removeGpsButton.UseVisualStyleBackColor = true;
			this.removeGpsButton.Click += new EventHandler(this.removeGpsButton_Click);
			// 
			// MapTabButtonBar
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.BackColor = SystemColors.Control;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Margin = new Padding(0);
			this.Name = "MapTabButtonBar";
			this.Size = new Size(1215, 115);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Member variables

		/// <summary>
		/// Null when the parameterless constructor is used; being readonly, it cannot change after
		/// construction.
		/// </summary>
		private readonly IApplication _application;

		private IContainer components;
		private FlowLayoutPanel flowLayoutPanel1;
		private Button zoomInButton;
		private Button zoomOutButton;
		private CheckBox lockOnPositionButton;
		private CheckBox drawingModeCheckBox;
		private Button showEditGeometryDialogButton;
		private ToolTip toolTip1;
		private Button deleteButton;
		private Button openButton;
		private Button saveButton;
		private Button removeGpsButton;

		#endregion
	}
}
