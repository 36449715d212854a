namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Accepts observers which follow the changes of a view.
    /// </summary>
    public interface IViewChangesObservableProvider
    {
        /// <summary>
        /// Registers an observer that follows this view's changes through the observable it is
        /// handed.
        /// </summary>
        void AddObserver(IViewChangesObserver observer);
    }

    /// <summary>
    /// Observer of the changes of a view.
    /// </summary>
    public interface IViewChangesObserver
    {
        /// <summary>
        /// The source of view change events this observer listens to; it is set by the provider.
        /// </summary>
        IViewChangesObservable ViewChangesObservable { get; set; }

        /// <summary>
        /// Lets the observer release what it holds before the view goes away.
        /// </summary>
        void UnLoad();
    }
}
