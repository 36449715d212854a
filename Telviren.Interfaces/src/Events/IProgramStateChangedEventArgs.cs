namespace Telviren.Interfaces.Events
{
    /// <summary>
    /// States of the program for statemachine
    /// </summary>
    public enum ProgramState
    {
        /// <summary>
        /// Members take implicit values 0 to 11 in declaration order, and INIT is the default.
        /// Inserting or reordering members changes any stored or compared numbers.
        /// </summary>
        INIT,
        READY,
        OPENING_RECORDING,
        OPEN_RECORDINGS,
        OPEN_RECORDINGS_READY,
        WORKER_IS_OPENING_RECORDING,
        WORKER_IS_CLOSING_RECORDING,
        DISPOSING,
        DISPOSED,
        WORKER_IMPORT,
        WORKER_IS_IMPORTING,
        WORKER_IMPORT_READY,
    }

    /// <summary>
    /// Arguments of the program with the current State
    /// </summary>
    public interface IProgramStateChangedEventArgs : IEventsArgs
    {
        /// <summary>
        /// Current state of program
        /// </summary>
        ProgramState State { get; }
    }
}
