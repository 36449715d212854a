/*
 * Data carrying a text value instead of bytes; also disposable.
 */
using System;

namespace Telviren.SDK.Interfaces.Messages.Data
{
    public interface IText : IData, IDisposable
    {
        string TextValue { get; }
    }
}
