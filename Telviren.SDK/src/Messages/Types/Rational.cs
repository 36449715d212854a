/*
 * A fraction of two unsigned 32-bit integers whose ToString gives its decimal value in the
 * invariant culture.
 */
using Telviren.SDK.Messages.Types;
using System;
using System.Globalization;

namespace Telviren.SDK.Messages.Types
{
    public class Rational : Interfaces.Messages.Types.IRational, IDisposable
    {
        #region CTORs
        public Rational(UInt32 numerator, UInt32 denominator)
        {
            this.Numerator = numerator;
            this.Denominator = denominator;
        }
        #endregion

        #region Properties

        public UInt32 Numerator { get; private set; }

        public UInt32 Denominator { get; private set; }

        #endregion

        #region IDisposable Member
        public void Dispose()
        {

        }

        #endregion

        public override string ToString()
        {
            // Dividing as double avoids integer truncation: 30000/1001 gives about 29.97 instead
            // of 29, and 1/2 gives "0.5". A zero denominator gives "0" instead of infinity or NaN.
            return this.Denominator == 0 ? 0.0.ToString(CultureInfo.InvariantCulture) : (this.Numerator / (double)this.Denominator).ToString(CultureInfo.InvariantCulture);
        }
    }
}
