/*
 * Base presenter that ties a view to the application. The constructor rejects null arguments and
 * composes the presenter and view together through the application's composition manager. Only
 * after that does it store the view and hook the view's Load and Initialized events to virtual
 * handlers that subclasses override. Close removes every stream subscription held with this
 * presenter as subscriber, so overrides need to call the base to release them.
 */
using System;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Core
{
    public abstract class Presenter<TView> : IPresenter<TView>
        where TView : IView
    {
        public TView View { get; protected set; }
        public IApplication Application { get; private set; }

        protected Presenter(TView view, IApplication application)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            Application = application;
            Application.CompositionManager.ComposeParts(this, view);
            View = view;
            View.Load += OnViewLoad;
            View.Initialized += OnViewInitialized;
        }

        protected virtual void OnViewInitialized(object sender, EventArgs e) { }

        protected virtual void OnViewLoad(object sender, EventArgs e) { }

        public virtual void Close()
        {
            Application.StreamsManager.UnsubscribeAll(this);
        }
    }
}
