using System;

namespace Telviren.MovieMaker.Utils
{
    /// <summary>
    /// license was issued for another computer
    /// </summary>
    public class InvalidMachineKeyException : Exception
    {
        /// <summary>
        /// machine key that the license names
        /// </summary>
        public string MachineKey { get; private set; }

        public InvalidMachineKeyException(string machineKey) : base("The license is intended for another computer.")
        {
            MachineKey = machineKey;
        }
    }
}
