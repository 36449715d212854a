/*
 * Holds one progress report: Completed steps out of Total, plus a Message that stays null when the
 * two-argument constructor is used.
 */
namespace Telviren.SDK.Data.FileFormat
{
  using Telviren.SDK.Interfaces.Events;

  using System;

  public class ProgressEventArgs : EventArgs, IProgressEventArgs
  {
    public string Message { get; set; }
    public int Completed { get; set; }
    public int Total { get; set; }

    public ProgressEventArgs(int completed, int total)
    {
      Completed = completed; Total = total;
    }
    public ProgressEventArgs(int completed, int total, string message)
    {
      Completed = completed; Total = total; Message = message;
    }
  }
}
