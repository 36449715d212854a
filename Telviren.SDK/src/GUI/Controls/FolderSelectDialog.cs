using System;
using System.Windows.Forms;

namespace Telviren.SDK.GUI.Controls
{
    /// <summary>
    /// Lets the user pick a folder. Title is shown above the folders; after OK, FileName holds the
    /// full path of the folder picked.
    /// </summary>
    public class FolderSelectDialog
    {
        public string Title { get; set; }

        public string FileName { get; private set; }

        /// <summary>
        /// The dialog stays modal over the window whose handle is given; IntPtr.Zero gives it no
        /// owner.
        /// </summary>
        public DialogResult ShowDialog(IntPtr owner)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = Title;
                var result = owner == IntPtr.Zero ? dialog.ShowDialog() : dialog.ShowDialog(new OwnerWindow(owner));
                if (result == DialogResult.OK)
                {
                    FileName = dialog.SelectedPath;
                }
                return result;
            }
        }

        private class OwnerWindow : IWin32Window
        {
            public OwnerWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
