/*
 * Copies a chosen set of directories and files from under a source root into a target directory.
 * Callers fill Files and Directories and then call Process with the target. Process creates the
 * directory structure first, so that the file copies that follow have their parent folders.
 * Entries not under Root are skipped, and each failure is shown in a message box before the loop
 * moves on.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Windows.Forms;

namespace PositionFixer.Views
{
    /// <summary>
    /// contains all paths to copy
    /// </summary>
    public class Job
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="root">root directory, source</param>
        public Job(DirectoryInfo root)
        {
            Files = new List<FileInfo>();
            Directories = new List<DirectoryInfo>();
            Root = root;
        }

        public List<FileInfo> Files { get; private set; }
        public List<DirectoryInfo> Directories { get; private set; }
        public DirectoryInfo Root { get; private set; }

        /// <summary>
        /// copy data, prepare them for transfortation
        /// </summary>
        /// <param name="dir"></param>
        public void Process(DirectoryInfo dir)
        {            
            //copy directory structure
            foreach (var d in Directories)
            {
                if (d.FullName.StartsWith(Root.FullName))
                {
                    try
                    {
                        // The root prefix is swapped for the target path; with Root d:\src and
                        // target e:\out, d:\src\a\b becomes e:\out\a\b.
                        var targetPath = d.FullName.Replace(Root.FullName, dir.FullName);
                        var targetDirectory = new DirectoryInfo(targetPath);
                        if (!targetDirectory.Exists)
                            targetDirectory.Create();
                    }
                    catch (Exception e)
                    {
                        // The error is only shown; the remaining directories are still processed.
                        MessageBox.Show(e.ToString());
                    }
                }
            }

            //copy files
            foreach (var f in Files)
            {
                if (f.FullName.StartsWith(Root.FullName))
                {
                    try
                    {
                        var targetPath = f.FullName.Replace(Root.FullName, dir.FullName);
                        // Existing target files are overwritten. The copy needs its parent folder,
                        // which the first loop creates when that folder is listed in Directories.
                        f.CopyTo(targetPath, true);
                    }
                    catch (Exception e)
                    {
                        // A failed copy is reported, and the loop continues with the next file.
                        MessageBox.Show(e.ToString());
                    }
                }
            }
        }
    }
}
