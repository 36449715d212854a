using System.Collections.Generic;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Interface for export methods which can be loaded as plugin
    /// </summary>
    public interface IExportMethod
    {
        /// <summary>
        /// Indicates if this export method allows the export in a equirectangular state
        /// </summary>
        bool AllowExportAsEquiRectangular { get; }

        /// <summary>
        /// Indicates if the export method allows the export of its data with an interval
        /// </summary>
        bool AllowWithInterval { get; }

        /// <summary>
        /// Indocates whether the export scales images or not
        /// </summary>
        bool AllowsHeightEditing { get; }

        /// <summary>
        /// Indicates whether the export scales the images or not
        /// </summary>
        bool AllowsWidthEditing { get; }

        /// <summary>
        /// Flag to cancel the export
        /// </summary>
        bool Cancel { get; set; }

        /// <summary>
        /// Returns the default export quality of the export method
        /// </summary>
        string DefaultExportQuality { get; }

        /// <summary>
        /// Returns the default export type of the export method
        /// </summary>
        string DefaultExportType { get; }

        /// <summary>
        /// Returns the default height of the resulting masterstream
        /// </summary>
        int? DefaultHeight { get; }

        /// <summary>
        /// Returns the default width of the resulting masterstrea,
        /// </summary>
        int? DefaultWidth { get; }

        /// <summary>
        /// Indicates if the export method supports multiblend operations
        /// </summary>
        bool Multiblend { get; }

        /// <summary>
        /// Indicates if the export must be equirectangular
        /// </summary>
        bool MustBeEquiRectangular { get; }

        /// <summary>
        /// Returns the default UTM export state
        /// </summary>
        bool DefaultUtmExport { get; }

        /// <summary>
        /// Name of the exporter shown in export
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Indicates whether the method needs additional parameters. If so, type can be File or Files
        /// </summary>
        List<IExportMethodParameterDescriptor> Parameters { get; }

        /// <summary>
        /// Is called to inititalize the contents provider - must be called before exporting frames
        /// </summary>
        /// <param name="decodingOptions"></param>
        void InitializeContentsProvider(IDecodingOptions decodingOptions);

        /// <summary>
        /// Export all recordings as HRS file
        /// </summary>
        /// <param name="context">Method Context</param>
        void ExportAsHRS(IExportMethodContext context);

        /// <summary>
        /// Export all recordings as normal image Frames
        /// </summary>
        /// <param name="context">Method Context</param>
        void ExportFrames(IExportMethodContext context);


        /// <summary>
        /// Export all recordings as equi rectangular image Frames
        /// </summary>
        /// <param name="context">Method Context</param>
        void ExportFramesAsEquiRectangular(IExportMethodContext context);

        /// <summary>
        /// Returns a string with the available export types
        /// </summary>
        /// <returns>A string array containing the available export types</returns>
        string[] GetExportTypes(bool equirectangular);
    }
}
