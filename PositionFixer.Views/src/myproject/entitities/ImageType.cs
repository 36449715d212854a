namespace PositionFixer.Views.myproject.entitities
{
    /// <summary>
    /// Kinds of image. Values count from 0 in listed order: FOLDER 0, TEXT 1, ACCEPT 2.
    /// </summary>
    public enum ImageType
    {
        FOLDER,

        TEXT,

        ACCEPT,

        // ProjectTreeNode's names: a folder that can store recordings, and one that cannot.
        Directory = FOLDER,

        HdDirectory = TEXT
    }
}
