/*
 * Talks to the project server over HTTP. A directory listing is fetched by POSTing a JSON query to
 * Url + "/json/query". The reply is deserialized into a TaskStatus, and Get then fetches its
 * result on a background task. Frame queries GET a full WFS GetFeature URL, such as one built by
 * WFSRequestFrames. Get raises OnTaskCompleted with the body stored in TaskStatus.Response.
 */
using Newtonsoft.Json;
using PositionFixer.Views.myproject.entitities;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using TaskStatus = PositionFixer.Views.myproject.entitities.TaskStatus;

namespace PositionFixer.Views.myproject
{
    public class ProjectWebClient
    {
        public delegate void TaskCompleted(object sender, TaskStatus status);

        /// <summary>
        /// For directory queries this is raised on a thread-pool thread; for frame queries it runs
        /// on the caller's thread.
        /// </summary>
        public event TaskCompleted OnTaskCompleted;

        public string Url { get; set; }
        /// <summary>
        /// The JSON body POSTed to request a directory listing.
        /// </summary>
        public readonly string FETCH_DIRECTORIES = "{\"directory\":{}}";

        public void Get(TaskStatus task)
        {
            // An explicit task.Url is used as is; otherwise the URL is the task's endpoint plus
            // the uuid from the server's status reply.
            string point = task.Url != null ? task.Url : EndPoint(task.Id) + "?uuid=" + task.uuid;

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(point);
            httpWebRequest.Method = "GET";
            string response = Webresponse(httpWebRequest);

            // A status body ({"status":…}, the task not done) raises no event, and neither does a
            // failed request.
            if (response != null && !response.StartsWith("{\"status\""))
            {
                task.Response = response;
                if (OnTaskCompleted != null)
                {
                    OnTaskCompleted(this, task);
                }
            }
        }

        /// <summary>
        /// Only DIRECTORIES has a built-in request; other ids are ignored.
        /// </summary>
        public void Query(TaskId task)
        {
            switch (task)
            {
                case TaskId.DIRECTORIES: Query(FETCH_DIRECTORIES, task); break;
                default: break;
            }
        }

        /// <summary>
        /// For FRAMES, info is a full URL fetched by GET right away on the caller's thread. For
        /// DIRECTORIES, info is the body to POST.
        /// </summary>
        public void Query(string info, TaskId task)
        {
            switch (task)
            {
                case TaskId.FRAMES:
                    TaskStatus status = new TaskStatus()
                    {
                        Url = info,
                        Id = task
                    };
                    Get(status);
                    break;
                case TaskId.DIRECTORIES: QueryPost(info, task); break;
                default: break;
            }
        }

        /// <summary>
        /// Sends a request to the task's endpoint with the default method and discards the body.
        /// </summary>
        public void GetNoStatus(string request, TaskId task)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(EndPoint(task));

            string response = Webresponse(httpWebRequest);
        }

        public void QueryPost(string request, TaskId task)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(EndPoint(task));
            httpWebRequest.ContentType = "text/json";
            httpWebRequest.Method = "POST";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                streamWriter.Write(request);
            }

            string response = Webresponse(httpWebRequest);

            if (response != null)
            {
                // The reply is expected to deserialize into a TaskStatus carrying the uuid. Get
                // runs on a background task, so QueryPost returns without waiting for the result.
                TaskStatus status = JsonConvert.DeserializeObject<TaskStatus>(response);
                status.Id = task;

                Task.Factory.StartNew(() =>
                {
                    Get(status);
                });
            }
        }

        /// <summary>
        /// Returns the whole body on success. On a WebException it writes the status code and error
        /// body to the console; any other exception is shown in a message box. Both cases return
        /// null.
        /// </summary>
        public string Webresponse(HttpWebRequest httpWebRequest)
        {
            try
            {
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
                {
                    return streamReader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                using (var response = ex.Response)
                {
                    if (response != null)
                    {
                        var httpResponse = (HttpWebResponse)response;
                        Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                        using (Stream data = response.GetResponseStream())
                        using (var reader = new StreamReader(data))
                        {
                            string text = reader.ReadToEnd();
                            Console.WriteLine(text);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());

            }
            return null;
        }
        /// <summary>
        /// Url is concatenated as is. For example, Url "X" gives "X/json/query" for DIRECTORIES and
        /// "X/geoserver/wfs" for FRAMES.
        /// </summary>
        public string EndPoint(TaskId task)
        {

            switch (task)
            {
                case TaskId.DIRECTORIES: return Url + "/json/query";
                case TaskId.FRAMES: return Url + "/geoserver/wfs";
                default: return Url;
            }
        }

        /// <summary>
        /// Builds a WFS 1.0.0 GetFeature URL asking for GeoJSON in EPSG:4326, with dq.Id passed as
        /// the levels view parameter.
        /// </summary>
        public string WFSRequestFrames(string typename, GMap.NET.RectLatLng bbox, DirectoryQuery dq)
        {
            StringBuilder sb = new StringBuilder(EndPoint(TaskId.FRAMES));
            sb.Append("?service=WFS&version=1.0.0&request=GetFeature&typename=");
            sb.Append(typename);
            sb.Append("&outputFormat=application/json&srsname=EPSG:4326&viewparams=levels:");
            sb.Append(dq.Id);
            sb.Append("&bbox=");
            // Invariant culture keeps '.' as the decimal mark, so a comma cannot clash with the
            // bbox separators. For example, left 2.1, bottom 48.5, right 2.5, top 49 gives
            // "2.1,48.5,2.5,49,EPSG:4326".
            sb.Append(bbox.Left.ToString(CultureInfo.InvariantCulture));
            sb.Append(",");
            sb.Append(bbox.Bottom.ToString(CultureInfo.InvariantCulture));
            sb.Append(",");
            sb.Append(bbox.Right.ToString(CultureInfo.InvariantCulture));
            sb.Append(",");
            sb.Append(bbox.Top.ToString(CultureInfo.InvariantCulture));
            sb.Append(",");
            sb.Append("EPSG:4326");

            return sb.ToString();
        }
    }
}
