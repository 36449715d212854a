/*
 * Drives FolderSelectDialog from inside its own modal loop: a WinForms timer ticks on the UI
 * thread while ShowDialog runs, takes the dialog as the last open form and picks a tree node or
 * clicks a button.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telviren.SDK.GUI.Controls;
using Xunit;

namespace Telviren.Tests
{
    public class FolderSelectDialogTests
    {
        // Shows the dialog over owner; once it is open, answer works on its window.
        static DialogResult Show(FolderSelectDialog dialog, IntPtr owner, Action<Form> answer)
        {
            // The 300 ms delay gives the dialog time to open before the answer looks for it.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // The timer is stopped first so that the answer runs once.
                timer.Stop();
                answer(Application.OpenForms.Cast<Form>().Last());
            };
            timer.Start();
            return dialog.ShowDialog(owner);
        }

        [Fact]
        public void PickedFolderIsTheFileNameAndCancelKeepsIt()
        {
            using (var owner = new Form())
            {
                var dialog = new FolderSelectDialog { Title = "Select a recording directory" };
                string shownTitle = null;
                var result = Show(dialog, owner.Handle, form =>
                {
                    shownTitle = form.Controls.OfType<Label>().Single().Text;
                    var tree = form.Controls.OfType<TreeView>().Single();
                    // The Personal entry sits under the tree's first root node.
                    tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Personal");
                    form.AcceptButton.PerformClick();
                });
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal("Select a recording directory", shownTitle);
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), dialog.FileName);

                Assert.Equal(DialogResult.Cancel, Show(dialog, IntPtr.Zero, form => form.CancelButton.PerformClick()));
                // Cancelling leaves FileName as the earlier pick.
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), dialog.FileName);
            }
        }
    }
}
