/*
 * Builds the signal's frame list from the first GPS signal property that also has a hardware
 * clock. Each entry of the matching signal is turned into a comparer, and a new frame is added
 * only when its comparer ranks above the last frame's. In verbose mode the kept comparers are also
 * written to a .signal file under the recording's base-signals folder. The writer field is opened
 * before the loop and closed after it.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing {
    using System;
	using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Signals;
    using Telviren.SDK.Data.FileFormat.Signals;
    using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
    using Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock;

    public class HardwareClockSignalGenerator : IVisitorSignalProcessing {
		ITelvirenRawSignal _signal = null;
        private System.IO.StreamWriter _steamer;

		public void Process (ITelvirenRawSignal signal)
		{
			this._signal = signal;

            BuildHardwareNmeaGps();
		}

        private bool BuildHardwareNmeaGps()
        {
            // GenerateSignal always returns true, so only the first matching property is
            // processed.
            foreach (var name in _signal.SignalProperties.Where(x => x.Value.Type.Contains(SignalType.GPS)))
                if (_signal.HardwareClocks.Where(x => x.Key.Equals(name.Key)).Any())
                    if (GenerateSignal(name))
                        return true;
            return false;
        }

        private bool GenerateSignal(KeyValuePair<string, ISignalProperties> kvp)
        {
            GenerateSignal(kvp.Key);
            return true;
        }

        private void GenerateSignal(string name)
        {
            if (_signal.FrameBuilderConfiguration.Verbose) Open(name, _signal);

            // Each run replaces the frame list instead of adding to it.
            _signal.Frames = new List<ICompareableFrame>();
            var identifier = _signal.ComparableFrameIdentifier = new HardwareClockView(_signal);
            var defaultSignal = _signal.SignalCollection.Where(x => x.Name.Equals(name)).FirstOrDefault();

            // A selected talker replaces only the local identifier, and the signal's
            // ComparableFrameIdentifier stays the HardwareClockView.
            if(_signal.FrameBuilderConfiguration.SelectedNmeaTalkerForBaseSignal != null)
                identifier = new SystemNmeaViewByTalkerId(_signal.FrameBuilderConfiguration.SelectedNmeaTalkerForBaseSignal);

            foreach (var entry in defaultSignal)
            {
                var comparer = identifier.Identifier(entry);
                if (comparer == null)
                    continue;
                var i = 1;

                if (_signal.Frames.Any())
                    i = comparer.CompareTo(_signal.Frames.Last().Comparer);

                // The first usable entry always becomes a frame. Later entries need CompareTo to
                // return exactly 1, so an equal or lower comparer is skipped.
                if (i == 1)
                {
                    _signal.Frames.Add(_signal.ComparableFrameProvider.NewComparableFrame(comparer));
                    if (_signal.FrameBuilderConfiguration.Verbose)
                        Write(comparer);
                }
            }
            if (_signal.FrameBuilderConfiguration.Verbose) Close();
        }

        private void Write(IComparable cmp)
        {
            _steamer.WriteLine("{0}", cmp);
        }

        public void Open(string name, ITelvirenRawSignal signal)
        {

            var di = Directory.CreateDirectory(Path.Combine(signal.RecordingInfo.Path, "base-signals"));
            var file = Path.Combine(di.FullName, name + ".signal");


            // StreamWriter overwrites any existing file with this name, and the Comparer line
            // serves as the header.
            _steamer = new StreamWriter(file);
            _steamer.WriteLine("Comparer");
        }

        public void Close()
        {
            _steamer.Close();
        }
	}
}
