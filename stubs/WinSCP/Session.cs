// Stand-in for WinSCP's .NET assembly: SessionOptions, Session (Open, FileExists, CreateDirectory,
// PutFiles) and the transfer results, for the WebDAV protocol only, over plain HTTP. A HostName
// may carry its port ("host:port"), as PortNumber does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace WinSCP
{
    public enum Protocol
    {
        Sftp,
        Scp,
        Ftp,
        Webdav,
        S3
    }

    public enum TransferMode
    {
        Binary,
        Ascii,
        Automatic
    }

    public enum OverwriteMode
    {
        Overwrite,
        Resume,
        Append
    }

    public class SessionOptions
    {
        public Protocol Protocol { get; set; }
        public string HostName { get; set; }
        public int PortNumber { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string WebdavRoot { get; set; }
    }

    public class TransferOptions
    {
        public TransferMode TransferMode { get; set; }
        public OverwriteMode OverwriteMode { get; set; }
    }

    public class SessionRemoteException : Exception
    {
        public SessionRemoteException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class TransferEventArgs : EventArgs
    {
        public string FileName { get; internal set; }
        public string Destination { get; internal set; }
        public SessionRemoteException Error { get; internal set; }
    }

    public class TransferOperationResult
    {
        internal TransferOperationResult(List<TransferEventArgs> transfers)
        {
            Transfers = transfers.Where(x => x.Error == null).ToList();
            Failures = transfers.Where(x => x.Error != null).Select(x => x.Error).ToList();
        }

        public ICollection<TransferEventArgs> Transfers { get; private set; }
        public ICollection<SessionRemoteException> Failures { get; private set; }

        public bool IsSuccess
        {
            get { return Failures.Count == 0; }
        }

        /// <summary>Throws the first failure.</summary>
        public void Check()
        {
            if (!IsSuccess)
            {
                throw Failures.First();
            }
        }
    }

    public sealed class Session : IDisposable
    {
        private Uri _root;
        private NetworkCredential _credential;

        public bool Opened
        {
            get { return _root != null; }
        }

        /// <summary>Connects: the WebDAV root must answer PROPFIND.</summary>
        public void Open(SessionOptions sessionOptions)
        {
            // Any protocol but WebDAV throws in this stub, while WinSCP also opens SFTP, SCP, FTP
            // and S3 sessions.
            if (sessionOptions.Protocol != Protocol.Webdav)
            {
                throw new NotSupportedException("Only WebDAV is supported.");
            }
            var authority = sessionOptions.HostName + (sessionOptions.PortNumber > 0 ? ":" + sessionOptions.PortNumber : "");
            // The root is always plain HTTP here; WinSCP can also reach a WebDAV server over
            // HTTPS.
            _root = new Uri("http://" + authority + "/" + (sessionOptions.WebdavRoot ?? "").Trim('/') + "/");
            _credential = new NetworkCredential(sessionOptions.UserName, sessionOptions.Password);
            if (!FileExists("/"))
            {
                _root = null;
                throw new SessionRemoteException("No WebDAV root at " + authority, null);
            }
        }

        private HttpWebRequest Request(string method, string path)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(_root, Uri.EscapeUriString(path.TrimStart('/'))));
            request.Method = method;
            request.Credentials = _credential;
            return request;
        }

        private static HttpStatusCode Send(HttpWebRequest request)
        {
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode;
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                using (var response = (HttpWebResponse)e.Response)
                {
                    return response.StatusCode;
                }
            }
        }

        public bool FileExists(string path)
        {
            var request = Request("PROPFIND", path);
            request.Headers["Depth"] = "0";
            var status = Send(request);
            return status == (HttpStatusCode)207 || status == HttpStatusCode.OK;
        }

        public void CreateDirectory(string path)
        {
            var status = Send(Request("MKCOL", path));
            if (status != HttpStatusCode.Created)
            {
                throw new SessionRemoteException("Cannot create " + path + ": " + status, null);
            }
        }

        /// <summary>
        /// Uploads one local file; a remote path ending in "/" gets the file's name. With remove
        /// set the local file is deleted after the upload.
        /// </summary>
        public TransferOperationResult PutFiles(string localPath, string remotePath, bool remove = false, TransferOptions options = null)
        {
            // Only one local file is sent and the options are ignored, whereas WinSCP accepts
            // wildcards and directories and honours the transfer and overwrite modes.
            var destination = remotePath.EndsWith("/") ? remotePath + Path.GetFileName(localPath) : remotePath;
            var transfer = new TransferEventArgs { FileName = localPath, Destination = destination };
            try
            {
                // On a session that is not open, _root is null, so building the request fails
                // inside the try and comes back as a failure in the result; WinSCP throws an
                // InvalidOperationException instead.
                var request = Request("PUT", destination);
                using (var body = request.GetRequestStream())
                using (var file = File.OpenRead(localPath))
                {
                    file.CopyTo(body);
                }
                var status = Send(request);
                if (status != HttpStatusCode.Created && status != HttpStatusCode.NoContent && status != HttpStatusCode.OK)
                {
                    throw new IOException("The server answered " + status);
                }
                if (remove)
                {
                    File.Delete(localPath);
                }
            }
            catch (Exception e)
            {
                transfer.Error = new SessionRemoteException("Upload of " + localPath + " failed", e);
            }
            return new TransferOperationResult(new List<TransferEventArgs> { transfer });
        }

        public void Dispose()
        {
            _root = null;
        }
    }
}
