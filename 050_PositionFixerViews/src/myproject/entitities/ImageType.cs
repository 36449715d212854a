namespace PositionFixer.Views.myproject.entitities
{
    /// <summary>
    /// Kinds of image. Values count from 0 in listed order: FOLDER 0, TEXT 1, ACCEPT 2.
    /// </summary>
    public enum ImageType
    {
        FOLDER,

        TEXT,

        ACCEPT
    }
}
