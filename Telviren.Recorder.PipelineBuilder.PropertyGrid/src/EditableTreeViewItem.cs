using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telviren.Recorder.PipelineBuilder.PropertyGrid
{
    /// <summary>
    /// A tree row holding a text box for a new folder's name. Enter takes the typed name as
    /// EditValue, Escape or leaving the box an empty one; either way EditValuePropertyChanged
    /// is raised once.
    /// </summary>
    public class EditableTreeViewItem : TreeViewItem
    {
        private readonly TextBox _textBox = new TextBox { MinWidth = 120 };
        private bool _done;

        public event EventHandler EditValuePropertyChanged;

        public string EditValue { get; private set; }

        public EditableTreeViewItem()
        {
            Header = _textBox;
            _textBox.Loaded += (s, e) => _textBox.Focus();
            _textBox.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter) Finish(_textBox.Text);
                else if (e.Key == Key.Escape) Finish(null);
            };
            _textBox.LostKeyboardFocus += (s, e) => Finish(null);
        }

        private void Finish(string value)
        {
            if (_done) return;
            _done = true;
            EditValue = value;
            EditValuePropertyChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
