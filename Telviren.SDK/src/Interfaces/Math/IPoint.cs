/*
 * Read-only X and Y with an optional, settable Z that may be null.
 */
using System;

namespace Telviren.SDK.Interfaces.Math
{
    public interface IPoint
    {
        double X { get; }
        double Y { get; }
        Nullable<double> Z { get; set; }
    }
}
