namespace PositionFixer.Views.myproject.entitities
{
    /// <summary>
    /// Kinds of folder-opening task. Values count from 0 in listed order: DIRECTORIES 0, FRAMES 1.
    /// </summary>
    public enum TaskId
    {
        // Open Directories
        DIRECTORIES,

        // Open Frame Folder
        FRAMES
    }
}
