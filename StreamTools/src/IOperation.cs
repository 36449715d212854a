/*
 * Contract for a runnable command-line operation.
 */
namespace StreamTools
{
    internal interface IOperation
    {
        void Execute();
    }
}
