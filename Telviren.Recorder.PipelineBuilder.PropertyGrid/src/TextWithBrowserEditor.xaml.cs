/*
 * Extends the property grid's text box editor with a "..." button. The button opens a new TBrowser
 * dialog and copies the dialog's result into the text box. The controller is taken from the
 * nearest window that implements IMainWindow when the editor is built, and passed to each dialog
 * opened by that button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telviren.Recorder.PipelineBuilder.Interfaces;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Telviren.Recorder.PipelineBuilder.PropertyGrid
{
    public class TextWithBrowserEditor<TBrowser> : TextBoxEditor where TBrowser : IEditorDialog, new()
    {

        #region Private Fields

        private IController _controller;

        #endregion

        #region TextBoxEditor Members
        public override FrameworkElement ResolveEditor(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem propertyItem)
        {

            var tb = base.ResolveEditor(propertyItem) as TextBox;

            if (tb != null) { tb.HorizontalAlignment = HorizontalAlignment.Stretch; }
            // If the nearest window does not implement IMainWindow, _controller keeps its earlier
            // value, which is null unless an earlier call set it.
            var mainWindow = FindAncestor<Window>(propertyItem.ParentElement) as IMainWindow;
            if (mainWindow != null)
            {
                _controller = mainWindow.Controller;
            }

            var grid = new Grid();
            grid.Children.Add(tb);

            Button b = new Button()
            {
                Content = "...",
                HorizontalAlignment = HorizontalAlignment.Right,
                Padding = new Thickness(6, 0, 6, 0)
            };
            b.Click += OnButtonClick;
            grid.Children.Add(b);
            return grid;
        }

        #endregion

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // A new dialog is built on every click, so no selection carries over between openings.
            var browser = new TBrowser { Controller =  _controller };
            var show = browser.ShowDialog();
            // Only a confirmed dialog with a non-null result changes the text; cancelling leaves
            // the value as it was.
            if (show.HasValue && show.Value && Editor != null && browser.Result != null)
            {
                Editor.Text = browser.Result.ToString();
                // The text is pushed through the ValueProperty binding at once, so the property
                // changes without waiting for the box to lose focus.
                var expr = Editor.GetBindingExpression(ValueProperty);
                if (expr != null)
                {
                    expr.UpdateSource();
                }
            }
        }

        /// <summary>
        /// Walks up visual parents until it finds a T and returns it, or returns null after passing
        /// the root.
        /// </summary>
        private static T FindAncestor<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj == null || obj is T) return (T)obj;
            return FindAncestor<T>(VisualTreeHelper.GetParent(obj));
        }

    }
}
