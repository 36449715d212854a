/*
 * Builds the SequenceDataBlocks operation from a data file argument.
 */
using System;

namespace StreamTools
{
    internal class SequenceDataBlocksOperationFactory : IOperationFactory
    {
        public string Name
        {
            get
            {
                return "SequenceDataBlocks";
            }
        }

        public IOperation Create(string[] arguments)
        {
            // The file path is read from index 1, so at least two arguments are required.
            if (arguments.Length < 2)
            {
                Console.WriteLine("Usage: {0} <file.dat>", Name);
                return null;
            }

            return new SequenceDataBlocksOperation
            {
                StreamName = arguments[1]
            };
        }
    }
}
