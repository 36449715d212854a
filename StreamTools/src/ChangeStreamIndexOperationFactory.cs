/*
 * Builds a ChangeStreamIndexOperation from arguments, where [1] is the stream file and [2] the
 * index to write.
 */
using System;

namespace StreamTools {
    class ChangeStreamIndexOperationFactory : IOperationFactory {

        public string Name {
            get { return "ChangeStreamIndex"; }
        }

        public IOperation Create(string[] arguments) {
            // With fewer than three arguments it prints usage and returns null.
            if (arguments.Length < 3) {
                Console.WriteLine("Usage: {0} <file.dat> streamindices", Name);
                return null;
            }

            ChangeStreamIndexOperation operation = new ChangeStreamIndexOperation() {
                StreamName = arguments[1],
                StreamIndex = arguments[2],
            };

            return operation;
        }
    }
}
