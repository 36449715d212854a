using GeoJSON.Net.Feature;
using Newtonsoft.Json;
using System.Linq;

namespace PositionFixer.Views.myproject.entitities
{
    /// <summary>
    /// contains asynchronous task status and transformed data
    /// </summary>
    [JsonObject]
    public class TaskStatus
    {
        /// <summary>
        /// task status identifier
        /// </summary>
        [JsonProperty]
        public string uuid { get; set; }

        /// <summary>
        /// Gets type of task for TaskProvider
        /// </summary>
        public TaskId Id { get; set; }

        /// <summary>
        /// Gets response
        /// </summary>
        public string Response { get; set; }

        /// <summary>
        /// Tag can contain object identifiable by recevier
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Gets requested download
        /// </summary>
        public string Url { get; set; }
    }

    /// <summary>
    /// Transform consumer query result, result contains alway list of tuples containing directory and table of frames
    /// </summary>
    public static class TaskTransform
    {
        /// <summary>
        /// tranforms result to valid data
        /// </summary>
        /// <param name="task"></param>
        /// <returns>true on transformation success</returns>
        public static bool Transform(TaskStatus task)
        {
            // Only DIRECTORIES and FRAMES are handled; any other Id returns false and leaves Tag
            // untouched.
            switch (task.Id)
            {
                case TaskId.DIRECTORIES:
                    return TransformDirectories(task);
                case TaskId.FRAMES:
                    return TransformFrames(task);
            }
            return false;
        }

        /// <summary>
        /// transform responds downloadDirectories
        /// </summary>
        private static bool TransformDirectories(TaskStatus task)
        {
            try
            {
                // Invalid JSON or a null result throws here or on the next line and ends in false.
                var downloadDirectories = JsonConvert.DeserializeObject<Listing>(task.Response);
                if (downloadDirectories.Directories.Any())
                {
                    // Tag is replaced only on success, so a false return leaves the previous Tag
                    // in place.
                    task.Tag = downloadDirectories;
                    return true;
                }
            }
            catch (System.Exception e)
            {
                // Errors reach the caller only as a false return; details go to the console.
                System.Console.WriteLine(e);
            }

            return false;
        }

        /// <summary>
        /// transformm responds frames
        /// </summary>
        private static bool TransformFrames(TaskStatus task)
        {
            try
            {
                var frames = JsonConvert.DeserializeObject<FeatureCollection>(task.Response);
                // An empty feature collection counts as failure, the same as unreadable JSON.
                if (frames.Features.Count > 0)
                {
                    task.Tag = frames;
                    return true;
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }

            return false;
        }
    }
}
