using System;
using System.ComponentModel;

namespace Telviren.Interfaces.Scripts
{
    /// <summary>
    /// SCript to start with information to application
    /// </summary>
    public interface IScript
    {
        /// <summary>
        /// Event for progress in script
        /// </summary>
        ProgressChangedEventHandler ProgressChanged { get; set; }

        /// <summary>
        /// Event for finishing a script
        /// </summary>
        EventHandler ScriptCompleted { get; set; }

        /// <summary>
        /// Name of script
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Description of script
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Starts a script
        /// </summary>
        /// <param name="app">Application which is given to script</param>
        void Start(IApplication app);

        /// <summary>
        /// Stops a script
        /// </summary>
        void Stop();
    }
}
