/*
 * Time coordinate expressed as a DateTime in UTC.
 */
using System;

namespace Telviren.SDK.Interfaces.Messages.Coordinates
{
    public interface IUTCTimeCoordinate : ITimeCoordinate, ICoordinate
    {
        DateTime UtcDateTime { get; }
    }
}
