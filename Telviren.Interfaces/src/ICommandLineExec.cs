using System.Collections.Generic;
using System.Threading.Tasks;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Command in the comandlinestring
    /// </summary>
    public interface ICommandLineExec
    {
        /// <summary>
        /// Name of the command
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Number of Arguments of the Command
        /// </summary>
        int index { get; }

        /// <summary>
        /// Exectutes the commmand
        /// </summary>
        /// <param name="cl">Commandline to execute in</param>
        /// <returns>Task for progress</returns>
        Task Execute(ICommandLine cl);

        /// <summary>
        /// Creates new commands for execution
        /// </summary>
        /// <param name="args">Commandline</param>
        /// <returns>Commands to execute</returns>
        IEnumerable<ICommandLineExec> Create(string[] args);

        /// <summary>
        /// Infos of command
        /// </summary>
        /// <returns>Information of the command</returns>
        string info();
    }
}
