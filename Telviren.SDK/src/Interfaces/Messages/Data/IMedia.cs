/*
 * Data carrying raw bytes; being IDisposable, holders should dispose it after use.
 */
using System;

namespace Telviren.SDK.Interfaces.Messages.Data
{
    public interface IMedia: IData, IDisposable
    {
        byte[] Data { get; }
    }
}
