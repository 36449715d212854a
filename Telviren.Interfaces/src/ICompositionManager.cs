namespace Telviren.Interfaces
{
    /// <summary>
    /// Composes the MEF parts of the program with the plug-ins found beside it
    /// </summary>
    public interface ICompositionManager
    {
        /// <summary>
        /// Fills the imports of the parts
        /// </summary>
        /// <param name="parts">Objects whose imports are filled</param>
        void ComposeParts(params object[] parts);
    }
}
