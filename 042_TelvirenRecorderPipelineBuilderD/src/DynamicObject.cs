using System.ComponentModel;

namespace Telviren.Recorder.PipelineBuilder.Data
{
	public abstract class DynamicObject
	{
        public event PropertyChangedEventHandler PropertyChanged {
			add { _propertyChanged += value; }
			remove { _propertyChanged -= value; }
		}
		PropertyChangedEventHandler _propertyChanged;
		
		protected void RaisePropertyChanged (string property)
		{
			// Copied to a local so a concurrent unsubscribe cannot null the field between the
			// check and the call.
			var handler = _propertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs (property));
		}
		
		internal void CopyPropertyChangedHandlerFrom (DynamicObject other)
		{
			// Replaces this object's subscribers with the other's, so listeners move to this
			// instance; handlers already attached here are dropped.
			_propertyChanged = other._propertyChanged;
		}
	}
}
