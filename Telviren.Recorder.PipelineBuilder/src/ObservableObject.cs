/*
 * Base class that lets models notify data bindings of changes. Subclasses call
 * RaisePropertyChangedEvent with the name of the property they just changed.
 */
using System.ComponentModel;
using System.Windows;

namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// Implentation of <see cref="INotifyPropertyChanged"/> to simplify models.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        private event PropertyChangedEventHandler _propertyChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChangedEvent += value; }
            remove { _propertyChangedEvent -= value; }
        }

        protected void RaisePropertyChangedEvent(string propertyName)
        {
            // Copying the delegate to a local means a subscriber that removes itself between the
            // null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = _propertyChangedEvent;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
