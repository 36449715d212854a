/*
 * Describes a straight line by gradient and intercept, as in y = mx + c.
 */
namespace Telviren.SDK.Interfaces.Math
{
    public interface ILine
    {

        double Gradient { get; }

        double Intercept { get; }
    }
}
