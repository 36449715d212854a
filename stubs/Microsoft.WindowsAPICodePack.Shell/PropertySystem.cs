// Stand-in for the Code Pack's property system: the few shell properties of a video that the
// importers read, each with its value and its display text.
namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    public enum PropertyDescriptionFormatOptions
    {
        None = 0
    }

    public interface IShellProperty
    {
        /// <summary>
        /// The value, or null when the file does not have the property.
        /// </summary>
        object ValueAsObject { get; }

        string FormatForDisplay(PropertyDescriptionFormatOptions format);
    }

    public class ShellProperty : IShellProperty
    {
        private readonly string _display;

        public ShellProperty(object value, string display)
        {
            ValueAsObject = value;
            _display = display;
        }

        public object ValueAsObject { get; private set; }

        public string FormatForDisplay(PropertyDescriptionFormatOptions format)
        {
            return _display;
        }
    }

    public class ShellProperties
    {
        public ShellProperties(ShellPropertySystem system)
        {
            System = system;
        }

        public ShellPropertySystem System { get; private set; }
    }

    public class ShellPropertySystem
    {
        public ShellPropertySystem(PropertySystemVideo video, PropertySystemMedia media)
        {
            Video = video;
            Media = media;
        }

        public PropertySystemVideo Video { get; private set; }

        public PropertySystemMedia Media { get; private set; }
    }

    public class PropertySystemVideo
    {
        public PropertySystemVideo(IShellProperty frameRate)
        {
            FrameRate = frameRate;
        }

        public IShellProperty FrameRate { get; private set; }
    }

    public class PropertySystemMedia
    {
        public PropertySystemMedia(IShellProperty duration, IShellProperty dateEncoded)
        {
            Duration = duration;
            DateEncoded = dateEncoded;
        }

        public IShellProperty Duration { get; private set; }

        public IShellProperty DateEncoded { get; private set; }
    }
}
