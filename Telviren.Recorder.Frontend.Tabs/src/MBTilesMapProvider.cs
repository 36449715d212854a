using System;
using System.Data.SQLite;
using System.IO;
using GMap.NET.MapProviders;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// A map provider whose tiles come from an MBTiles file, an SQLite database with a metadata
    /// table (name, value) and a tiles table (zoom_level, tile_column, tile_row, tile_data).
    /// </summary>
    public class MBTilesMapProvider : GMapProvider
    {
        private static readonly Guid ProviderId = new Guid("5B0C1F6E-2B53-4C3A-9C8E-0D4E3B7A9F21");
        private string _name = Identifier();

        /// <summary>
        /// The map provider setting's value that selects this provider.
        /// </summary>
        public static string Identifier()
        {
            return "MBTiles";
        }

        public override Guid Id
        {
            get { return ProviderId; }
        }

        public override string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The MBTiles file in use, once Init has opened it.
        /// </summary>
        public string File { get; private set; }

        /// <summary>
        /// Opens the MBTiles file and takes its name from the metadata; throws when the file is
        /// missing or holds no tiles table.
        /// </summary>
        public void Init(string file)
        {
            if (!System.IO.File.Exists(file))
            {
                throw new FileNotFoundException("No MBTiles file", file);
            }

            using (var connection = new SQLiteConnection("Data Source=" + file + ";Version=3;Read Only=True;FailIfMissing=True;"))
            {
                connection.Open();
                using (var command = new SQLiteCommand("SELECT count(*) FROM sqlite_master WHERE type IN ('table', 'view') AND name = 'tiles'", connection))
                {
                    if (Convert.ToInt32(command.ExecuteScalar()) == 0)
                    {
                        throw new InvalidDataException(file + " holds no tiles");
                    }
                }
                using (var command = new SQLiteCommand("SELECT value FROM metadata WHERE name = 'name'", connection))
                {
                    var name = command.ExecuteScalar() as string;
                    _name = string.IsNullOrEmpty(name) ? Identifier() : name;
                }
            }
            File = file;
        }
    }
}
