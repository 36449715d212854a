/*
 * Holds one camera control request: orientations, lenses, presets, pressed button ids and a stop
 * flag. The PTZ constructor wraps each protobuf item in its SDK counterpart and treats a null list
 * as empty. The other constructors take orientations and/or lenses directly and replace the
 * matching list with a copy of the argument. The properties return the live lists, so callers fill
 * or change them in place.
 */
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.ProtocolBuffers.Commands;

namespace Telviren.SDK.Messages.CameraControl {
    public class CameraControl : ICameraControl {
        private readonly List<IOrientation> _positions = new List<IOrientation>();
        private readonly List<ILens> _lenses = new List<ILens>();
        private readonly List<IPreset> _presets = new List<IPreset>();
        private readonly List<string> _buttonIds = new List<string>();

        public CameraControl() {
        }

        /// <summary>
        /// Converts a protobuf PTZ command item by item; the order of the Construct calls does not
        /// matter because each one fills a separate list.
        /// </summary>
        public CameraControl(PTZ ptz)
        {
            this.ConstructOrientations(ptz.Orientation);
            this.ConstructLenses(ptz.Lens);
            this.ConstructPresets(ptz.Preset);
            this.ConstructButtonIds(ptz.ButtonIdPressed);
            // Stop counts only when the message marks it as specified; otherwise it is false.
            this.Stop = (ptz.StopSpecified) ? ptz.Stop : false;
        }

        /// <summary>
        /// ToList makes a new list from the argument, replacing the empty one; a null argument
        /// throws ArgumentNullException.
        /// </summary>
        public CameraControl(IEnumerable<IOrientation> orien) {
            this._positions = orien.ToList();
        }

        public CameraControl(IEnumerable<ILens> lens) {
            this._lenses = lens.ToList();
        }

        public CameraControl(IEnumerable<IOrientation> orien, IEnumerable<ILens> lens) {
            this._positions = orien.ToList();
            this._lenses = lens.ToList();
        }

        public bool Stop { get; set; }

        /// <summary>
        /// Returns the internal list itself, so changes made through it change this object.
        /// </summary>
        public List<ILens> Lenses { get { return this._lenses; } }

        public List<IOrientation> Orienations { get { return this._positions; } }

        public List<IPreset> Presets { get { return this._presets; } }

        public List<string> ButtonIdsPressed { get { return this._buttonIds; } }

        private void ConstructPresets(List<ProtocolBuffers.Commands.Preset> presets)
        {
            if (presets != null)
            {
                foreach (var i in presets)
                {
                    this._presets.Add(new Preset(i));
                }
            }
        }

        private void ConstructOrientations(List<ProtocolBuffers.Commands.Orientation> orientations)
        {
            if (orientations != null)
            {
                foreach (var o in orientations)
                {
                    this._positions.Add(new CameraOrientation(o));
                }
            }
        }

        private void ConstructLenses(List<ProtocolBuffers.Commands.Lens> lenses)
        {
            if (lenses != null)
            {
                foreach (var l in lenses)
                {
                    this._lenses.Add(new CameraLens(l));
                }
            }
        }

        private void ConstructButtonIds(List<string> buttons)
        {
            if (buttons != null)
            {
                foreach (var b in buttons)
                {
                    // Button ids are copied as given, keeping duplicates and their order.
                    this._buttonIds.Add(b);
                }
            }
        }

    }
}
