namespace Telviren.MovieMaker.Core
{
    using Telviren.Interfaces;

    /// <summary>
    ///     The export method parameter descriptor.
    /// </summary>
    public class ExportMethodParameterDescriptor : IExportMethodParameterDescriptor
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ExportMethodParameterDescriptor" /> class.
        /// </summary>
        /// <param name="name">
        ///     The name.
        /// </param>
        /// <param name="type">
        ///     The type.
        /// </param>
        public ExportMethodParameterDescriptor(string name, ExportMethodParameterType type)
        {
            // Both values are stored as given; a null or empty name is accepted without any check.
            Type = type;
            Name = name;
        }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the type.
        /// </summary>
        public ExportMethodParameterType Type { get; set; }
    }
}
