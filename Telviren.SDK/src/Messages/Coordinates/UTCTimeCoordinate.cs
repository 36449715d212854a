/*
 * Time coordinate holding an absolute date and time, fixed at construction.
 */
using System;
using Telviren.SDK.Interfaces.Messages.Coordinates;

namespace Telviren.SDK.Messages.Coordinates
{
    /// <summary>
    /// Coordinate that represents a time-stamp.
    /// </summary>
    public class UTCTimeCoordinate : TimeCoordinate, IUTCTimeCoordinate
    {
        public DateTime UtcDateTime { get; private set; }
        /// <summary>
        /// The single-argument form marks the coordinate as not a system coordinate.
        /// </summary>
        public UTCTimeCoordinate(DateTime dateTime):this(dateTime, false)
        {}

        /// <summary>
        /// The DateTime is stored as given; its Kind is not changed here.
        /// </summary>
        public UTCTimeCoordinate(DateTime dateTime, bool systemCoordinate) : base(systemCoordinate)
        {
            UtcDateTime = dateTime;
        }
    }
}
