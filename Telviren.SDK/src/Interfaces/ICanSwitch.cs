namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A view with two states that a right click toggles.
    /// </summary>
    public interface ICanSwitch
    {
        void Switch();
    }
}
