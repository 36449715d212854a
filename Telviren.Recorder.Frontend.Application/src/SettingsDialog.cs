/*
 * Lists the settings components and shows one cached editor per component, created the first time
 * its page is shown. Switching pages reuses the cached editor, so edits survive moving between
 * pages. The dialog itself writes to a page only on OK, and then only for editors that were
 * opened. The settings are then saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Application
{
	/// <summary>
	/// The options dialog: one page per settings component, each edited by the editor that the
	/// component creates. OK writes every opened editor back to its page and saves the settings.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class SettingsDialog : Form
	{
		private readonly IApplication _application;
		private readonly List<ISettingsComponent> _components;
		/// <summary>
		/// Holds only the components whose page has been shown, so OK persists just those editors.
		/// </summary>
		private readonly Dictionary<ISettingsComponent, ISettingsEditor> _editors = new Dictionary<ISettingsComponent, ISettingsEditor>();
		private readonly ListBox _pagesListBox = new ListBox { Dock = DockStyle.Left, Width = 180, IntegralHeight = false };
		private readonly Panel _editorPanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true, Padding = new Padding(6) };
		private readonly FlowLayoutPanel _editorButtonsPanel = new FlowLayoutPanel { Dock = DockStyle.Left, AutoSize = true };

		[ImportingConstructor]
		public SettingsDialog(IApplication application)
		{
			_application = application;
			// Components arrive sorted by Order and then Namespace; the list box gets the same
			// order, so its index addresses this list directly.
			_components = application.Settings.Components.ToList();

			Text = "Options";
			Size = new Size(760, 480);
			StartPosition = FormStartPosition.CenterParent;

			var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
			okButton.Click += OkButton_Click;
			var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var dialogButtonsPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true };
			dialogButtonsPanel.Controls.Add(okButton);
			dialogButtonsPanel.Controls.Add(cancelButton);
			var buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 36 };
			buttonsPanel.Controls.Add(_editorButtonsPanel);
			buttonsPanel.Controls.Add(dialogButtonsPanel);

			Controls.Add(_editorPanel);
			Controls.Add(_pagesListBox);
			Controls.Add(buttonsPanel);
			AcceptButton = okButton;
			CancelButton = cancelButton;

			_pagesListBox.Items.AddRange(_components.Select(x => (object)x.Namespace).ToArray());
			_pagesListBox.SelectedIndexChanged += (s, e) => ShowPage(_pagesListBox.SelectedIndex);
			// Selecting index 0 raises SelectedIndexChanged, which shows the first page at once;
			// with no components nothing is selected and the panel stays empty.
			if (_components.Count > 0)
			{
				_pagesListBox.SelectedIndex = 0;
			}
		}

		private void ShowPage(int index)
		{
			// SelectedIndex is -1 when the selection is cleared.
			if (index < 0)
			{
				return;
			}

			var component = _components[index];
			ISettingsEditor editor;
			if (!_editors.TryGetValue(component, out editor))
			{
				editor = component.CreateEditor(_application);
				// The page's values are loaded into the editor only here, at creation; later
				// visits keep what the user typed.
				editor.UpdateGUI(component.Page);
				_editors[component] = editor;
			}

			// Clear takes the previous editor's control off the panel without disposing it, so the
			// cached editor can be shown again.
			_editorPanel.Controls.Clear();
			_editorPanel.Controls.Add(editor.EditorControl);

			_editorButtonsPanel.Controls.Clear();
			var buttonProvider = editor as ISettingsEditorButtonProvider;
			if (buttonProvider != null)
			{
				// Buttons belong to the shown editor and are replaced on each page switch.
				_editorButtonsPanel.Controls.AddRange(buttonProvider.GetButtons().ToArray<Control>());
			}
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			foreach (var editor in _editors)
			{
				editor.Value.PersistControlValues(editor.Key.Page);
			}
			// This also saves the string values and every page, not only the pages whose editors
			// were opened.
			_application.Settings.Save();
		}
	}
}
