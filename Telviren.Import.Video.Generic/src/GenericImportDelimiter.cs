using System.ComponentModel.Composition;
using System.Windows.Forms;
using Telviren.Interfaces;

namespace Telviren.Import.Video.Generic
{
    /// <summary>
    /// Stellt ein Trennzeichen für den Metadatenimport zur Verfügung.
    /// </summary>
    class GenericImportDelimiter
    {
        /// <summary>
        /// Delim holds the separator text itself, while Name holds the label shown for it.
        /// </summary>
        public string Delim { get; set; }

        public string Name { get; set; }
    }
}
