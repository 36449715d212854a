/*
 * Reports progress as a completed count out of a total, with an optional message. The copy
 * constructor builds a concrete instance from any IProgressEventArgs.
 */
using Telviren.SDK.Interfaces.Events;
using System;

namespace Telviren.SDK.Data
{
    public class ProgressEventArgs : EventArgs, IProgressEventArgs
    {
        public string Message
        {
            get;
            set;
        }

        public int Completed
        {
            get;
            set;
        }

        public int Total
        {
            get;
            set;
        }

        public ProgressEventArgs(int completed, int total)
        {
            // Message stays null with this constructor.
            Completed = completed;
            Total = total;
        }

        public ProgressEventArgs(int completed, int total, string message)
        {
            Completed = completed;
            Total = total;
            Message = message;
        }

        public ProgressEventArgs(IProgressEventArgs e)
        {
            // e must not be null, and all three values are copied from it.
            Completed = e.Completed;
            Message = e.Message;
            Total = e.Total;
        }
    }
}
