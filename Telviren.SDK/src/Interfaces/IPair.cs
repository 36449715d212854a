namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Two values kept together.
    /// </summary>
    public interface IPair<T1, T2>
    {
        T1 First { get; }

        T2 Second { get; }
    }
}
