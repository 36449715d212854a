namespace Telviren.MovieMaker.Plugins.HuginExport
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Telviren.Interfaces;


    /// <summary>
    /// Discovered by the MEF host through the IExportPlugin export.
    /// </summary>
    [Export(typeof(IExportPlugin))]
    internal class HuginExportPlugin : IExportPlugin
    {
        
        /// <summary>
        /// The host will call this method to retrieve the list of export methods
        /// from the plugin. 
        /// </summary>
        /// <returns>The list of export methods supported by the plugin</returns>
        public List<IExportMethod> GetExportMethods()
        {
            // The plugin offers a single method, Hugin, and a new instance is created on each
            // call.
            var methods = new List<IExportMethod>();
            methods.Add(new HuginExportMethod());
            return methods;
        }
    }
}
