/*
 * Names an operation and builds it from command-line arguments.
 */
namespace StreamTools
{
    internal interface IOperationFactory
    {
        string Name { get; }

        /// <summary>
        /// Returns null when the arguments are insufficient, after printing usage.
        /// </summary>
        IOperation Create(string[] arguments);
    }
}
