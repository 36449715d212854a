/*
 * Accepts camera control messages and republishes their lens and orientation parts as events,
 * repeating relative-offset entries on timers until a stop arrives. SetCameraControl passes
 * lenses, then orientations, through the two Input overloads. Each overload raises its events once
 * with the full input and, when any entry has a relative offset, stores those entries and starts
 * its timer. Each timer tick re-raises the stored list through the same On methods, so subscribers
 * see the relative entries again every interval. Pressed button ids and stop requests go out as
 * separate InternalCameraControl objects on the combined event.
 */
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Interfaces.Enumerations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace Telviren.SDK.Messages.CameraControl
{
    public class CameraMessageController : ICameraMessageControl, IOrientationProvider, ILensProvider
    {
        /// <summary>
        /// System.Timers.Timer resets automatically by default, so these keep firing until
        /// SetCameraControl sees a stop; their Elapsed handlers run on thread-pool threads.
        /// </summary>
        private Timer _lensTimer;
        private Timer _orientationTimer;

        /// <summary>
        /// Latest relative-offset entries, replaced only when a new input holds at least one
        /// relative entry; a later input with none leaves the previous list repeating.
        /// </summary>
        private List<IOrientation> _orientations;
        private List<ILens> _lenses;
        public event NewOrientationsEventHandler NewOrientationsEvent;

        public event NewLensesEventHandler NewLensesEvent;

        public event NewCamerMessageControlEventHandler NewCamerMessageControlEvent;

        public CameraMessageController()
        {
            // Both timers default to 50 milliseconds and are created stopped; only Input starts
            // them.
            _lensTimer = new Timer(50);
            _orientationTimer = new Timer(50);
            _lensTimer.Elapsed += _lensTimer_Elapsed;
            _orientationTimer.Elapsed += _orientationTimer_Elapsed;
        }

        private void _orientationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            OnNewOrientations(_orientations);
        }

        private void _lensTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            OnNewLenses(_lenses);
        }

        public CameraMessageController(double interval)
        {
            _lensTimer = new Timer(interval);
            _orientationTimer = new Timer(interval);
            _lensTimer.Elapsed += _lensTimer_Elapsed;
            _orientationTimer.Elapsed += _orientationTimer_Elapsed;
        }

        private void Input(IEnumerable<ILens> lenses)
        {
            // Only RELATIVE entries are repeated, while ABSOLUTE and UNKNOWN ones are published
            // once below. Example: a relative ZOOM_TELE plus an absolute FOCUS stores a list of
            // one lens, and the first event carries both.
            var filterLenses = lenses.Where((x) => x.Offset == OffsetTypes.RELATIVE);
            if (filterLenses.Count() > 0)
            {
                _lenses = filterLenses.ToList();
                if (!_lensTimer.Enabled)
                {
                    _lensTimer.Start();
                }
            }
           // The event uses the unfiltered input, so it is raised even when no entry is relative
           // or the sequence is empty.
           OnNewLenses(lenses);
        }        

        private void Input(IEnumerable<IOrientation> orientations)
        {
            var filteredOrientations = orientations.Where((x) => x.Offset == OffsetTypes.RELATIVE);
            if (filteredOrientations.Count() > 0)
            {
                _orientations = filteredOrientations.ToList();
                if (!_orientationTimer.Enabled)
                    _orientationTimer.Start();
            }

            OnNewOrientations(orientations);
        }

        private void OnNewOrientations(IEnumerable<IOrientation> orientations)
        {
            // Each batch is raised twice: once as the typed list and once as a control object
            // holding only these orientations, with empty lenses and buttons.
            NewOrientationsEvent?.Invoke(this, orientations);

            NewCamerMessageControlEvent?.Invoke(this, new InternalCameraControl(orientations));

        }

        private void OnNewLenses(IEnumerable<ILens> lenses)
        {
            NewLensesEvent?.Invoke(this, lenses);
            NewCamerMessageControlEvent?.Invoke(this, new InternalCameraControl(lenses));
        }
      

        /// <summary>
        /// Serializes SetCameraControl calls; timer ticks do not take this lock.
        /// </summary>
        object _lock = new object();
        /// <summary>
        /// Inputs are processed before the stop check. Relative entries in a message that also sets
        /// Stop are therefore published once, and then both timers are stopped before they tick.
        /// Always returns true.
        /// </summary>
        public bool SetCameraControl(ICameraControl cc)
        {
          
                lock (_lock)
                {

                    Input(cc.Lenses);
                    Input(cc.Orienations);
                // Button ids go out only when there is at least one id and at least one
                // subscriber.
                if (cc.ButtonIdsPressed != null && cc.ButtonIdsPressed.Count > 0 && NewCamerMessageControlEvent != null)
                    NewCamerMessageControlEvent(this, new InternalCameraControl(cc.ButtonIdsPressed));
                if (cc.Stop)
                    {
                        _lensTimer.Stop();
                        _orientationTimer.Stop();
                        if(NewCamerMessageControlEvent != null)
                            NewCamerMessageControlEvent(this, new InternalCameraControl(cc.Stop));
                    }

                }
                

            return true;
        }

        /// <summary>
        /// Each constructor fills one kind of payload and sets Lenses, Orienations and
        /// ButtonIdsPressed to empty lists otherwise, so handlers can iterate those three without
        /// checking which kind arrived.
        /// </summary>
        private class InternalCameraControl : ICameraControl
        {
            public InternalCameraControl(IEnumerable<string> values)
            {
                Lenses = new List<ILens>();
                Orienations = new List<IOrientation>();
                Stop = false;
                ButtonIdsPressed = values.ToList();
            }
            
            public InternalCameraControl(bool val)
            {
                Lenses = new List<ILens>();
                Orienations = new List<IOrientation>();
                Stop = val;
                ButtonIdsPressed = new List<string>();
            }

            public InternalCameraControl(IEnumerable<ILens> lenses, IEnumerable<IOrientation> orientations)
            {
                Lenses = lenses.ToList();
                Orienations = orientations.ToList();
                Stop = false;
                ButtonIdsPressed = new List<string>();
            }

            public InternalCameraControl(IEnumerable<IOrientation> orientations)
            {
                Lenses = new List<ILens>();
                Orienations = orientations.ToList();
                Stop = false;
                ButtonIdsPressed = new List<string>();
            }

            public InternalCameraControl(IEnumerable<ILens> lenses)
            {
                Lenses = lenses.ToList();
                Orienations = new List<IOrientation>();
                Stop = false;
                ButtonIdsPressed = new List<string>();
            }

            public List<ILens> Lenses
            {
                get; private set;
            }

            public List<IOrientation> Orienations
            {
                get; private set;
            }

            public List<IPreset> Presets
            {
                get; private set;
            }

            public bool Stop
            {
                get;
                set;
            }

            public List<string> ButtonIdsPressed
            {
                get; private set;
            }
        }
    }
}
