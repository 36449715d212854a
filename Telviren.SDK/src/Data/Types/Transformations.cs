namespace Telviren.SDK.Data.Types
{
    public static class Transformations
    {
        /// <summary>
        /// The matrix divided by its length (the square root of the sum of its squared elements),
        /// so a vector comes back with length 1; a zero vector comes back as NaN.
        /// </summary>
        public static GeneralMatrix Normalize(GeneralMatrix v)
        {
            double sum = 0;
            foreach (var row in v.A)
            {
                foreach (var e in row)
                {
                    sum += e * e;
                }
            }
            return v.Multiply(1 / System.Math.Sqrt(sum));
        }
    }
}
