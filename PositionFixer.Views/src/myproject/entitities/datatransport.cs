/*
 * Uploads the frames.xml file of each recording directory to a WebDAV server through WinSCP. The
 * constructor stores the connection settings and the local-to-remote path mapping. Transport opens
 * one session for all recordings. For each recording it maps the local path to a remote path,
 * creates every missing remote directory level, and uploads the file unless DryRun is set. Any
 * exception ends the whole run and is only written to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WinSCP;

namespace PositionFixer.Views.myproject.entitities
{
    public class DataTransport
    {
        /// <summary>
        /// These are built once in the constructor and reused by every Transport call.
        /// </summary>
        private SessionOptions _sessionOpt;
        private string _sourcePath;
        private string _destinationPath;

        /// <summary>
        /// set true if you dont want to move any files
        /// </summary>
        public bool DryRun { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="host"></param>
        /// <param name="user"></param>
        /// <param name="soucepath">e.g. d:\store\project1</param>
        /// <param name="destinationpath">e.g. /store/project1</param>
        public DataTransport(string host,string user,string password,string soucepath,string destinationpath)
        {
            _sessionOpt = new SessionOptions
            {
                Protocol = Protocol.Webdav,
                HostName = host,
                UserName = user,
                Password = password,
                WebdavRoot = "/webdav"
            };

            _sourcePath = soucepath;
            _destinationPath = destinationpath;
            // Uploads are on by default.
            DryRun = false;
        }

        public void Transport(List<System.IO.DirectoryInfo> recordings)
        {
            try
            {
                using (Session session = new Session())
                {
                    //connect
                    session.Open(_sessionOpt);
                    
                    // Files are sent unchanged as bytes, and files already on the server are
                    // replaced.
                    TransferOptions transferOptions = new TransferOptions();
                    transferOptions.TransferMode = TransferMode.Binary;
                    transferOptions.OverwriteMode = OverwriteMode.Overwrite;

                    foreach (var recording in recordings)
                    {
                        //replace path and create directories
                        var srcpath = new System.IO.FileInfo(System.IO.Path.Combine(recording.FullName, "frames.xml"));
                        // The source prefix and its trailing separator are swapped for the
                        // destination. With source d:\store\p1 and destination /store/p1/,
                        // d:\store\p1\r1\frames.xml becomes /store/p1/r1/frames.xml after the
                        // slash swap below.
                        var dstpath = srcpath.FullName.Replace(_sourcePath + System.IO.Path.DirectorySeparatorChar, _destinationPath);
                        // Removing the file name leaves the folder with its trailing separator,
                        // for example /store/p1/r1/.
                        var dstdir = dstpath.Replace("frames.xml", "");
                        dstpath = dstpath.Replace("\\", "/");
                        dstdir = dstdir.Replace("\\", "/");

                        //create directories
                        var dirs = dstdir.Split('/');
                        // Joining the first i+1 segments builds successive prefixes such as
                        // /store, /store/p1 and /store/p1/r1, so parent folders are checked and
                        // created before their children.
                        for (int i = 0; i != dirs.Count(); i++)
                        {
                            var d = String.Join("/", dirs.Take(i + 1));
                            if (!session.FileExists(d))
                                session.CreateDirectory(d);
                        }

                        // DryRun skips only the upload; the remote directories above are still
                        // created.
                        if (!DryRun)
                        {
                            //upload
                            TransferOperationResult transferResult;
                            // Passing false keeps the local file after upload. Check throws if any
                            // transfer failed, which jumps to the catch and abandons the remaining
                            // recordings.
                            transferResult = session.PutFiles(srcpath.FullName, dstpath, false, transferOptions);

                            //check upload succeeded
                            transferResult.Check();

                            //debug
                            foreach (TransferEventArgs transfer in transferResult.Transfers)
                            {
                                Console.WriteLine("Upload of {0} succeeded", transfer.FileName);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // One failure stops the whole loop, and nothing is returned to the caller.
                Console.WriteLine("Error: {0}", e);
            }
           
        }

    }
}
