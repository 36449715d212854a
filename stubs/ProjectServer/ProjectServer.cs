// Stand-in project server (the mobile-mapping project server is an outside service): its folder
// tree is the project, on http://127.0.0.1:PORT/ only.
// - POST /json/query {"directory":{}} answers {"uuid":…}; GET /json/query?uuid=… then answers the
//   Listing of the project's folders ({"Directories":[{"Id":1,"RelativePath":"\\a\\b"},…]}).
// - GET /geoserver/wfs?…&viewparams=levels:ID&bbox=minx,miny,maxx,maxy,EPSG:4326 answers a GeoJSON
//   FeatureCollection of the frame points (frames.xml Location rows) stored below folder ID, in
//   the box.
// - /webdav is WebDAV over the folder: PROPFIND (Depth 0), MKCOL, PUT and GET.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telviren.Stubs.ProjectServer
{
    public sealed class ProjectServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        private readonly ConcurrentDictionary<string, string> _tasks = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, int> _ids = new ConcurrentDictionary<string, int>();
        private int _lastId;
        private Thread _thread;

        public ProjectServer(int port, string folder)
        {
            _folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(_folder);
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Run) { IsBackground = true, Name = "ProjectServer" };
            _thread.Start();
        }

        private void Run()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                if (path == "/json/query" && request.HttpMethod == "POST")
                {
                    string body;
                    using (var reader = new StreamReader(request.InputStream))
                    {
                        body = reader.ReadToEnd();
                    }
                    var query = JObject.Parse(body);
                    if (query["directory"] == null)
                    {
                        Send(response, 400, "{\"status\":\"unknown query\"}");
                        return;
                    }
                    var uuid = Guid.NewGuid().ToString();
                    _tasks[uuid] = JsonConvert.SerializeObject(new { Directories = Folders().Select(x => new { Id = x.Key, RelativePath = x.Value }) });
                    Send(response, 200, JsonConvert.SerializeObject(new { uuid }));
                }
                else if (path == "/json/query" && request.HttpMethod == "GET")
                {
                    string listing;
                    if (_tasks.TryRemove(request.QueryString["uuid"] ?? "", out listing))
                    {
                        Send(response, 200, listing);
                    }
                    else
                    {
                        Send(response, 404, "{\"status\":\"unknown task\"}");
                    }
                }
                else if (path == "/geoserver/wfs" && request.HttpMethod == "GET")
                {
                    Send(response, 200, Frames(request.QueryString["viewparams"], request.QueryString["bbox"]));
                }
                else if (path == "/webdav" || path.StartsWith("/webdav/"))
                {
                    WebDav(request, response, path.Substring("/webdav".Length));
                }
                else
                {
                    Send(response, 404, "");
                }
            }
            catch (Exception e)
            {
                Send(response, 500, e.Message);
            }
        }

        /// <summary>Every folder below the project's, numbered in the order of their paths when first seen, and keeping its number while the server runs.</summary>
        private Dictionary<int, string> Folders()
        {
            return Directory.GetDirectories(_folder, "*", SearchOption.AllDirectories)
                            .Select(x => x.Substring(_folder.Length).Replace('/', '\\'))
                            .OrderBy(x => x, StringComparer.Ordinal)
                            .ToDictionary(x => _ids.GetOrAdd(x, _ => Interlocked.Increment(ref _lastId)), x => x);
        }

        private string Frames(string viewparams, string bbox)
        {
            var id = int.Parse(viewparams.Split(':')[1], CultureInfo.InvariantCulture);
            var box = bbox.Split(',').Take(4).Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            var features = new JArray();
            string folder;
            if (Folders().TryGetValue(id, out folder))
            {
                var dir = Path.Combine(_folder, folder.Replace('\\', '/').TrimStart('/'));
                foreach (var file in Directory.GetFiles(dir, "frames.xml", SearchOption.AllDirectories))
                {
                    var set = new DataSet();
                    set.ReadXml(file);
                    foreach (DataRow row in set.Tables["Location"].Rows)
                    {
                        var lat = Convert.ToDouble(row["Lattitude"], CultureInfo.InvariantCulture);
                        var lon = Convert.ToDouble(row["Longtitude"], CultureInfo.InvariantCulture);
                        if (lon >= box[0] && lat >= box[1] && lon <= box[2] && lat <= box[3])
                        {
                            features.Add(new JObject
                            {
                                ["type"] = "Feature",
                                ["id"] = Convert.ToString(row["GUID"]),
                                ["geometry"] = new JObject { ["type"] = "Point", ["coordinates"] = new JArray(lon, lat) },
                                ["properties"] = new JObject { ["stamp"] = Convert.ToString(row["Stamp"], CultureInfo.InvariantCulture) }
                            });
                        }
                    }
                }
            }
            return new JObject { ["type"] = "FeatureCollection", ["features"] = features }.ToString(Formatting.None);
        }

        private void WebDav(HttpListenerRequest request, HttpListenerResponse response, string path)
        {
            var local = Path.GetFullPath(Path.Combine(_folder, path.TrimStart('/')));
            if (!local.StartsWith(_folder))
            {
                Send(response, 403, "");
                return;
            }
            switch (request.HttpMethod)
            {
                case "PROPFIND":
                    if (Directory.Exists(local) || File.Exists(local))
                    {
                        Send(response, 207, "<?xml version=\"1.0\"?><d:multistatus xmlns:d=\"DAV:\"><d:response><d:href>" +
                            WebUtility.HtmlEncode(request.Url.AbsolutePath) + "</d:href><d:propstat><d:prop><d:resourcetype>" +
                            (Directory.Exists(local) ? "<d:collection/>" : "") + "</d:resourcetype></d:prop><d:status>HTTP/1.1 200 OK</d:status></d:propstat></d:response></d:multistatus>");
                    }
                    else
                    {
                        Send(response, 404, "");
                    }
                    break;
                case "MKCOL":
                    if (Directory.Exists(local) || File.Exists(local) || !Directory.Exists(Path.GetDirectoryName(local)))
                    {
                        Send(response, Directory.Exists(Path.GetDirectoryName(local)) ? 405 : 409, "");
                        return;
                    }
                    Directory.CreateDirectory(local);
                    Send(response, 201, "");
                    break;
                case "PUT":
                    if (!Directory.Exists(Path.GetDirectoryName(local)))
                    {
                        Send(response, 409, "");
                        return;
                    }
                    using (var file = File.Create(local))
                    {
                        request.InputStream.CopyTo(file);
                    }
                    Console.WriteLine("Stored {0}", local);
                    Send(response, 201, "");
                    break;
                case "GET":
                    if (File.Exists(local))
                    {
                        response.StatusCode = 200;
                        using (var file = File.OpenRead(local))
                        {
                            response.ContentLength64 = file.Length;
                            file.CopyTo(response.OutputStream);
                        }
                        response.Close();
                    }
                    else
                    {
                        Send(response, 404, "");
                    }
                    break;
                default:
                    Send(response, 405, "");
                    break;
            }
        }

        private static void Send(HttpListenerResponse response, int status, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
