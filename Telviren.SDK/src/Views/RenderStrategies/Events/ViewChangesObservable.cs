namespace Telviren.SDK.Views.RenderStrategies.Events
{
    using Telviren.SDK.Data.Types;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Events;

    /// <summary>
    /// Observable holding the current viewdirection of a camera. Stores the roll, pitch and yaw of a camera as well as the field of view.
    /// </summary>
    public class ViewChangesObservable : IViewChangesObservable
    {

        #region Private Fields

        /// <summary>
        /// Reference to the render strategy holding the roll, pitch and yaw information.
        /// </summary>
        private IHaveViewDirection _viewDirection;

        /// <summary>
        /// Reference to the render strategy holding the fov information.
        /// </summary>
        private IHaveFieldOfView _fieldOfView;

        /// <summary>
        /// Stores the last double given by the field of view event.
        /// </summary>
        private double _FOVValue;

        /// <summary>
        /// Stores the last float given by the to x axis rotation event.
        /// </summary>
        private float _roll;

        /// <summary>
        /// Stores the last float given by the to y axis rotation event.
        /// </summary>
        private float _pitch;

        /// <summary>
        /// Stores the last float given by the to z axis rotation event.
        /// </summary>
        private float _yaw;

        #endregion Private Fields

        #region Public Events

        /// <summary>
        /// Event fired every time a view has changed.
        /// </summary>
        public event ViewChangedEventHandler ViewChangedEvent;

        /// <summary>
        /// Event fierd every time a field of view has changed.
        /// </summary>
        public event FieldOfViewChangedEventHandler FieldOfViewChangedEvent;

        #endregion Public Events

        #region Public Methods

        /// <summary>
        /// Enables the observable.
        /// </summary>
        /// <param name="strategy">The render strategy to observe.</param>
        public void Observe(IRenderStrategy<int> strategy)
        {
            // A strategy may provide either capability, both, or neither. If it provides neither,
            // no event is ever raised.
            if (strategy is IHaveViewDirection)
            {
                _viewDirection = strategy as IHaveViewDirection;

                _viewDirection.ViewChangedEvent += this.ViewChanged;

                // The cached angles are seeded from the strategy before calling ViewChanged with
                // those same values, so that call finds no change and raises nothing.
                this._roll  = _viewDirection.Roll;
                this._pitch = _viewDirection.Pitch;
                this._yaw   = _viewDirection.Yaw;
                ViewChanged(_roll, _pitch, _yaw);
            }
            if (strategy is IHaveFieldOfView)
            {
                _fieldOfView = strategy as IHaveFieldOfView;
                _fieldOfView.FieldOfViewChangedEvent += this.FOVChanged;
                // Raises the event only if the current value differs from the cached one, which
                // starts at 0. A strategy with a field of view of 0 therefore reports nothing at
                // first.
                FOVChanged();              
            }
        }            

        /// <summary>
        /// Callback fired every time the view has been changed.
        /// </summary>
        /// <param name="roll"></param>
        /// <param name="pitch"></param>
        /// <param name="yaw"></param>
        public void ViewChanged(float roll, float pitch, float yaw)
        {
            // The event fires only on an actual change; repeating the same values is silent.
            if ( _pitch != pitch || _yaw != yaw || roll != _roll)
            {
                this._pitch = pitch;
                this._roll = roll;
                this._yaw = yaw;
                if (ViewChangedEvent != null)
                {
                    ViewChangedEvent(this, new ViewDirectionChangedEvent() { Roll = this._roll, Pitch = this._pitch, Yaw = this._yaw });
                }
            }
        }

        /// <summary>
        /// Callback fired every time the field of view has been changed.
        /// </summary>
        public void FOVChanged()
        {
            // This is only valid after Observe has found IHaveFieldOfView; a direct call before
            // that throws because _fieldOfView is still null.
            double newFOV = _fieldOfView.GetFieldOfView();
            if (newFOV != _FOVValue)
            {
                this._FOVValue = newFOV;
                if (FieldOfViewChangedEvent != null)
                {
                    FieldOfViewChangedEvent(this, new FieldOfViewChangedEvent() { FOV = _FOVValue });
                }
            }

        }

        #endregion Public Methods
    }
}
