namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Numerator over denominator, kept as given (not reduced).
    /// </summary>
    public class Fraction
    {
        public long Numerator { get; private set; }

        public long Denominator { get; private set; }

        /// <summary>
        /// A zero denominator throws FractionException.
        /// </summary>
        public Fraction(long numerator, long denominator)
        {
            if (denominator == 0)
            {
                throw new FractionException("Denominator cannot be zero.");
            }
            Numerator = numerator;
            Denominator = denominator;
        }
    }
}
