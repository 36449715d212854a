/*
 * Shows a modal tree of remote directories that the recorder client lists on demand, and returns
 * the chosen directory's full path as Result. When the window loads, it asks for the top-level
 * listing. Each folder node starts with a placeholder child, and its first expansion asks for its
 * contents. Every request carries a state object naming this window and the parent node, so the
 * shared completion events are matched to the right window and tree level. Creating a folder sends
 * a create request, and on completion the parent is listed again and the new folder is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telviren.Recorder.PipelineBuilder.Interfaces;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.Enumerations;
using Telviren.SDK.Recorder.Interfaces.EventArgs;

namespace Telviren.Recorder.PipelineBuilder.PropertyGrid
{
    /// <summary>
    /// Interaction logic for RemoteDirectoryBrowser.xaml
    /// </summary>
    public partial class RemoteDirectoryBrowser : Window, IEditorDialog
    {
        #region Private Fields

        /// <summary>
        /// Set from outside through Controller before the window loads; without it no listing is
        /// requested and no events are subscribed.
        /// </summary>
        IController _controller;

        #endregion

        #region C'tor

        public RemoteDirectoryBrowser()
        {
            InitializeComponent();

            Loaded += OnLoaded;   
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Controller is only set from outside, so it must be assigned before the window is
            // shown for the tree to fill.
            if (Controller != null)
            {
                Controller.RecorderClient.ListDirectoryContentsCompleted += OnListDirectoryContentsCompleted;
                Controller.RecorderClient.CreateDirectoryCompleted += OnCreateDirectoryCompleted;

                // A null parent item makes the completion handler put the returned entries at the
                // tree's top level.
                Controller.RecorderClient.ListDirectoryContentsAsync("", new ListDirectoryState(this, null));
            }
        }

        #endregion

        #region Overriden Methods

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            if (Controller != null)
            {
                // The client belongs to the controller and outlives this window, so the handlers
                // are removed to stop a closed window from receiving later completions.
                Controller.RecorderClient.ListDirectoryContentsCompleted -= OnListDirectoryContentsCompleted;
                Controller.RecorderClient.CreateDirectoryCompleted -= OnCreateDirectoryCompleted;
            }
        }

        #endregion

        #region Private Methods

        private void OnCreateDirectoryCompleted(object sender, ICreateDirectoryCompletedEventArgs e)
        {
            var createdState = e.UserState as DirectoryCreatedState;
            // Other windows share the client, so only this window's requests are handled;
            // relisting the parent makes the new folder appear, and PathToSelect marks it for
            // selection.
            if (createdState != null && createdState.Caller == this)
                Controller.RecorderClient.ListDirectoryContentsAsync(createdState.ParentItem.FullPath, new ListDirectoryState(this, createdState.ParentItem)
                {
                    PathToSelect = createdState.CreatedPath
                });
        }

        private void OnListDirectoryContentsCompleted(object sender, IListDirectoryContentsCompletedEventArgs e)
        {
            // Completions may arrive on another thread, so the handler posts itself back to the
            // window's dispatcher before touching tree items.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(this.OnListDirectoryContentsCompleted, sender, e);
                return;
            }

            var state = e.UserState as ListDirectoryState;
            if (state != null && state.Caller == this)
            {
                var parent = state.ParentItem;
                var itemCollection = parent != null ? parent.Items : treeView1.Items;
                var items = GenerateItems(parent, e.Entries);

                // The whole child list is replaced, which also removes the placeholder under the
                // parent; a new folder's edit row added meanwhile is kept.
                ReplaceItems(itemCollection, items);

                // Only the freshly built items are searched, by exact full-path match; if none
                // matches, nothing is selected.
                if (!string.IsNullOrEmpty(state.PathToSelect))
                {
                    var itemToSelect = items.OfType<FileSystemTreeViewItem>().FirstOrDefault(x => x.FullPath == state.PathToSelect);
                    if (itemToSelect != null)
                    {
                        itemToSelect.IsSelected = true;
                        itemToSelect.BringIntoView();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds a child list from the listing but moves any pending new-folder edit rows to the
        /// end, so a listing that finishes while the user is typing keeps the row.
        /// </summary>
        private void ReplaceItems(ItemCollection itemCollection, List<TreeViewItem> items)
        {
            var editRows = itemCollection.OfType<EditableTreeViewItem>().ToList();
            itemCollection.Clear();
            foreach (var item in items)
                itemCollection.Add(item);
            foreach (var editRow in editRows)
                itemCollection.Add(editRow);
        }

        /// <summary>
        /// Turns the listing into folder nodes only, skipping files. Each path is joined to the
        /// parent's path: at the top level, Path.Combine("", "audio") gives "audio", and under that
        /// node an entry "raw" gives "audio\raw".
        /// </summary>
        private List<TreeViewItem> GenerateItems(FileSystemTreeViewItem parent, IEnumerable<IFileSystemEntry> entries)
        {
            var fullPath = parent != null ? parent.FullPath : "";
            var items = new List<TreeViewItem>();

            foreach (var entry in entries)
            {
                if (entry.Type != FileSystemEntryType.File)
                {
                    var item = new FileSystemTreeViewItem(entry, System.IO.Path.Combine(fullPath, entry.Name));
                    item.Header = entry.Name;
                    item.Expanded += item_Expanded;
                    // The placeholder makes the node show an expander before its contents are
                    // known; item_Expanded recognises it to load the real children.
                    item.Items.Add(new DummyTreeViewItem());

                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Expanded bubbles, so ancestors' handlers also run when a child expands; the
        /// single-placeholder check turns those calls into no-ops and loads each folder only once.
        /// </summary>
        private void item_Expanded(object sender, RoutedEventArgs e)
        {
            var item = sender as FileSystemTreeViewItem;
            if (item != null && item.Items.Count == 1 && item.Items[0] is DummyTreeViewItem)
            {
                // The placeholder is removed before the request, so expanding again before the
                // reply arrives does not send a second request.
                item.Items.Clear();
                Controller.RecorderClient.ListDirectoryContentsAsync(item.FullPath, new ListDirectoryState(this, item));
            }
        }

        /// <summary>
        /// A successful result needs a selected folder node; otherwise the dialog reports false and
        /// Result stays unset.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = treeView1.SelectedItem as FileSystemTreeViewItem;
            if (selectedItem != null)
            {
                this.DialogResult = true;
                this.Result = selectedItem.FullPath;
            }
            else
            {
                this.DialogResult = false;
            }
            this.Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }



        /// <summary>
        /// Carries the parent node and created path through the create request, so the completion
        /// can relist that parent and select the new folder.
        /// </summary>
        class DirectoryCreatedState{
            public DirectoryCreatedState(RemoteDirectoryBrowser caller, FileSystemTreeViewItem parentItem, string createdPath)
            {
                ParentItem = parentItem;
                CreatedPath = createdPath;
                Caller = caller;
            }

            #region Public Properties

            public FileSystemTreeViewItem ParentItem { get; set; }
            public string CreatedPath { get; set; }
            public RemoteDirectoryBrowser Caller { get; private set; }

            #endregion


        }

        /// <summary>
        /// Tags a listing request with its window, the node whose children it fills (null for the
        /// top level) and an optional path to select afterwards.
        /// </summary>
        class ListDirectoryState
        {
            public ListDirectoryState(RemoteDirectoryBrowser caller, FileSystemTreeViewItem parentItem)
            {
                Caller = caller;
                ParentItem = parentItem;
            }

            #region Public Properties

            public FileSystemTreeViewItem ParentItem { get; private set; }
            public string PathToSelect { get; set; }
            public RemoteDirectoryBrowser Caller { get; private set; }

            #endregion


        }

        /// <summary>
        /// Placeholder child type for folder nodes whose contents have not been fetched yet.
        /// </summary>
        class DummyTreeViewItem : TreeViewItem { }

        #endregion

        #region IEditorDialog Members

        public object Result { get; private set; }

        #endregion


        #region IEditorDialog Members

        public IController Controller
        {
            private get { return _controller; }
            set
            {
                _controller = value;

                
            }
        }

        /// <summary>
        /// Expanding the selected folder starts its listing if needed, then an edit row is appended
        /// under it for the new folder's name.
        /// </summary>
        private void newFolderButton_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = treeView1.SelectedItem as FileSystemTreeViewItem;
            if (selectedItem != null)
            {
                if (!selectedItem.IsExpanded)
                {
                    selectedItem.ExpandSubtree();
                }

                var editableTreeViewItem = new EditableTreeViewItem();
                editableTreeViewItem.EditValuePropertyChanged += OnEditValuePropertyChanged;
                selectedItem.Items.Add(editableTreeViewItem);
                editableTreeViewItem.BringIntoView();
                editableTreeViewItem.Focus();
            }
        }

        /// <summary>
        /// The edit row is removed once a name is committed. A non-empty name is joined to the
        /// parent's path, for example "audio" plus "raw" gives "audio\raw", and a create request is
        /// sent. An empty name creates nothing.
        /// </summary>
        private void OnEditValuePropertyChanged(object sender, EventArgs e)
        {
            var editableTreeViewItem = sender as EditableTreeViewItem;
            if (editableTreeViewItem != null)
            {
                var parentItem = editableTreeViewItem.Parent as FileSystemTreeViewItem;
                if (parentItem != null)
                {
                    parentItem.Items.Remove(editableTreeViewItem);
                }

                if (_controller != null && !string.IsNullOrEmpty(editableTreeViewItem.EditValue))
                {
                    var createdPath = System.IO.Path.Combine(parentItem.FullPath, editableTreeViewItem.EditValue);
                    _controller.RecorderClient.CreateDirectoryAsync(createdPath, new DirectoryCreatedState(this, parentItem, createdPath));
                }
            }
        }

        private void FocusTextBoxOnLoad(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.Focus();
            }
        }

        /// <summary>
        /// Cancelling removes the edit row from its parent without sending a request.
        /// </summary>
        private void CreateDirectoryCanceled(object sender, EventArgs args)
        {
            var editableTreeViewItem = sender as EditableTreeViewItem;
            if (editableTreeViewItem != null)
            {
                var parentItem = editableTreeViewItem.Parent as TreeViewItem;
                if (parentItem != null)
                {
                    parentItem.Items.Remove(editableTreeViewItem);
                }
            }
        }
        #endregion
    }
}
