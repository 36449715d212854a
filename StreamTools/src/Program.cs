using System;
using System.Linq;

namespace StreamTools
{
    internal static class Program
    {
        /// <summary>
        /// Hands the whole argument array to the factory whose Name is its first word; without a
        /// known name it lists the operations.
        /// </summary>
        private static int Main(string[] args)
        {
            var factories = typeof(Program).Assembly.GetTypes()
                .Where(t => typeof(IOperationFactory).IsAssignableFrom(t) && !t.IsInterface)
                .Select(t => (IOperationFactory)Activator.CreateInstance(t)).ToList();
            var factory = factories.FirstOrDefault(f => args.Length > 0 && f.Name == args[0]);
            if (factory == null)
            {
                Console.WriteLine("Operations: {0}", string.Join(", ", factories.Select(f => f.Name).OrderBy(n => n)));
                return 1;
            }
            var operation = factory.Create(args);
            if (operation == null)
                return 1;
            operation.Execute();
            return 0;
        }
    }
}
