using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace PositionFixer.Views.myproject.entitities
{
    /// <summary>
    /// Represents downloadDirectories query result
    /// </summary>
    [JsonObject]
    public class DirectoryQueryOptions
    {
        /// <summary>
        /// if true return all existing subdirectories
        /// </summary>
        [JsonProperty]
        public bool IncludeSubdirectories { get; set; }

    }

    /// <summary>
    /// Represents a directory in the listing
    /// </summary>
    [JsonObject]
    public class DirectoryQuery
    {
        /// <summary>
        /// a directory Id in database or null for virtual dirs
        /// </summary>
        [JsonProperty]
        public int? Id { get; set; }

        /// <summary>
        /// Can contain list of directory ids from database
        /// </summary>
        [JsonProperty]
        public List<int> Ids { get; set; }

        /// <summary>
        /// relative path in current downloadDirectories downloadDirectories
        /// </summary>
        [JsonProperty]
        public string RelativePath { get; set; }

        /// <summary>
        /// additional downloadDirectories options
        /// </summary>
        [JsonProperty]
        public DirectoryQueryOptions Options { get; set; }
    }

    /// <summary>
    /// List of available downloadDirectories 
    /// </summary>
    [JsonObject]
    public class Listing
    {
        /// <summary>
        /// Filled from the server's JSON listing. A listing counts as valid only with at least one
        /// entry; a missing list makes Any throw, and the caller turns that into false.
        /// </summary>
        public List<DirectoryQuery> Directories { get; set; }
    }
}
