/*
 * Builds the FixLadybugImageTooSmall operation from command-line arguments: index 1 is the stream
 * file or directory, and index 2 is an optional JPEG path or "embedded".
 */
using System;

namespace StreamTools
{
    class FixLadybugImageTooSmallFactory : IOperationFactory
    {
        public string Name => "FixLadybugImageTooSmall";

        public IOperation Create(string[] arguments)
        {
            // Index 0 is not read here. With fewer than two entries, usage is printed and null is
            // returned.
            if (arguments.Length < 2)
            {
                Console.WriteLine("Usage: {0} <file.dat> (optional) <embedded>, (optional) <image.jpeg>\n(no further arguments, check for invalid frames)", Name);
                return null;
            }

            FixLadybugImageTooSmall operation = new FixLadybugImageTooSmall();
            operation.StreamName = arguments[1];
            if (arguments.Length > 2) operation.JpegName = arguments[2];

            return operation;
        }
    }
}
