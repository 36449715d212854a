namespace MovieMaker
{
    /// <summary>
    /// A camera setup file (.hsf) in the Load View list: its folder and file name; the list shows
    /// the name, and one folder's file is listed once.
    /// </summary>
    public class SetupFileEntry
    {
        public SetupFileEntry(string directory, string name)
        {
            Directory = directory;
            Name = name;
        }

        public string Directory { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            var other = obj as SetupFileEntry;
            return other != null && other.Directory == Directory && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return (Directory + "\\" + Name).GetHashCode();
        }
    }
}
