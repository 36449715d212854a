/*
 * A WinForms control that shows and edits one named trigger device through an ArduinoPresenter:
 * its mode, a frequency or threshold value, and two on/off options. Incoming property sets first
 * fix the mode, then check the matching button and load the values that apply to that mode. User
 * clicks never change the controls directly, since the designer sets AutoCheck to false; they send
 * a new value with Presenter.SetProperty and rely on a later Update call to show it. Name and
 * Presenter must be set before any update or click reaches this control, because every send and
 * refresh goes through them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Arduino.Models
{
    public partial class Trigger1 : UserControl, IArduinoModel
    {
        /// <summary>
        /// Property keys used both when sending requests and when reading incoming dictionaries, so
        /// one key must match on both sides.
        /// </summary>
        private static string MODE = "Mode";
        private static string FREQUENCY = "Frequency";
        private static string NMEA_OUPUT = "SerialNmeaOutput";
        private static string THRESHOLD = "TriggerCountThreshold";
        private static string SYSTEM_COORDINATE = "SystemCoordinate";

        /// <summary>
        /// Last values received from the device; FreqChange steps from these, not from anything
        /// pending.
        /// </summary>
        private int _frequency;
        private int _threshold;
        private Mode _mode;
        private bool _serialOutput;
        private bool _systemCoordinate;

        /// <summary>
        /// The numbers are the integers sent and received for the Mode property; SendMode clamps to
        /// this 0..3 range.
        /// </summary>
        public enum Mode
        {
            OFF = 0,
            PPS = 1,
            FREE = 2,
            EXTERNAL = 3
        }

        public string Name { get; set; }
        public ArduinoPresenter Presenter { get; set; }

        public Trigger1()
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
        }

        public void Process(IMessage message)
        {
        }

        public void DisableGroupBoxes()
        {
            groupBoxMode.Visible = false;
        }

        /// <summary>
        /// Nothing in the dictionary is applied unless it holds a Mode entry. An integer outside
        /// 0..3 still casts without error; it leaves every mode button unchecked, and the rest of
        /// the dictionary is still applied.
        /// </summary>
        public void Update(Dictionary<string, List<object>> dictionary)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate { Update(dictionary); }));
                return;
            }

            int mode;

            if (PropertyReader.TryGetProperty(MODE, dictionary, out mode))
            {
                try
                {
                    _mode = (Mode) mode;
                    UpdateMode(dictionary);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// A Mode echo does not set _mode here; it asks for all properties, so Update(Dictionary)
        /// redraws with the new mode and its matching value. The casts expect an int Value for
        /// Frequency and TriggerCountThreshold and a bool for the two flags.
        /// </summary>
        public void Update(ArduinoSetPropertyRequest aspr)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate { Update(aspr); }));
                return;
            }

            if (aspr.Property.Equals(FREQUENCY))
            {
                SetFrequency((int) aspr.Value);
            }

            if (aspr.Property.Equals(NMEA_OUPUT))
            {
                SetSerialNmeaOutput((bool) aspr.Value);
            }

            if (aspr.Property.Equals(SYSTEM_COORDINATE))
            {
                SetSystemCoordinate((bool) aspr.Value);
            }

            if (aspr.Property.Equals(MODE))
            {
                Presenter.RequestProperties(Name);
            }

            if (aspr.Property.Equals(THRESHOLD))
            {
                SetThreshold((int) aspr.Value);
            }
        }

        /// <summary>
        /// With AutoCheck off, radio buttons do not uncheck their siblings, so all four are cleared
        /// before one is checked.
        /// </summary>
        private void UpdateMode(Dictionary<string, List<object>> dictionary)
        {
            groupBoxMode.Visible = true;
            radioButtonOff.Checked = false;
            radioButtonPps.Checked = false;
            radioButtonFree.Checked = false;
            radioButtonExternal.Checked = false;

            switch (_mode)
            {
                case Mode.OFF:
                    radioButtonOff.Checked = true;
                    break;
                case Mode.PPS:
                    radioButtonPps.Checked = true;
                    break;
                case Mode.FREE:
                    radioButtonFree.Checked = true;
                    break;
                case Mode.EXTERNAL:
                    radioButtonExternal.Checked = true;
                    break;
            }

            UpdateDictionary(dictionary);
        }

        /// <summary>
        /// Frequency is shown only in FREE or PPS mode, and threshold only in EXTERNAL mode. Both
        /// use the same label, so at most one applies: in EXTERNAL with both keys present the
        /// threshold is shown, in PPS the frequency. In OFF mode neither value is set, but the
        /// group box is still made visible.
        /// </summary>
        private void UpdateDictionary(Dictionary<string, List<object>> properties)
        {
            foreach (KeyValuePair<string, List<object>> p in properties)
            {
                int freq;

                if (PropertyReader.TryGetProperty(FREQUENCY, properties, out freq))
                {
                    switch (_mode)
                    {
                        case Mode.FREE:
                            SetFrequency(freq);
                            break;
                        case Mode.PPS:
                            SetFrequency(freq);
                            break;
                    }
                    
                    groupBoxFrequency.Visible = true;
                }
                
                if (PropertyReader.TryGetProperty(THRESHOLD, properties, out freq))
                {
                    switch (_mode)
                    {
                        case Mode.EXTERNAL:
                            SetThreshold(freq);
                            break;
                    }
                    groupBoxFrequency.Visible = true;
                }

                bool boolean;

                if (PropertyReader.TryGetProperty(NMEA_OUPUT, properties, out boolean))
                {
                    SetSerialNmeaOutput(boolean);
                }

                if (PropertyReader.TryGetProperty(SYSTEM_COORDINATE, properties, out boolean))
                {
                    SetSystemCoordinate(boolean);
                }
            }
        }

        /// <summary>
        /// Shares labelFrequency with SetThreshold; the group box caption tells which value is on
        /// display.
        /// </summary>
        private void SetFrequency(int freq)
        {
            _frequency = freq;
            labelFrequency.Text = _frequency.ToString();
            groupBoxFrequency.Text = "Frequency";
        }

        private void SetSystemCoordinate(bool output)
        {
            _systemCoordinate = output;
            checkBoxSystemCoordinate.Checked = _systemCoordinate;
        }

        /// <summary>
        /// Keeps the width at 1.5 times the height: a height of 232 gives a maximum and actual
        /// width of 348.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            MaximumSize = new Size((int)(Height * 1.5), int.MaxValue);
            Width = MaximumSize.Width;
        }

        private void SetSerialNmeaOutput(bool output)
        {
            _serialOutput = output;
            CheckBoxNmeaOutput.Checked = _serialOutput;
        }

        private void SetThreshold(int threshold)
        {
            _threshold = threshold;
            labelFrequency.Text = _threshold.ToString();
            groupBoxFrequency.Text = "Threshold";
        }

        private void ModeChanged(object sender, EventArgs e)
        {
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            Presenter.RequestProperties(Name);
        }

        /// <summary>
        /// Only sends the request; the checked button changes when the device's answer comes back
        /// through Update.
        /// </summary>
        private void ModeRequest(object sender, EventArgs e)
        {
            if (sender == radioButtonOff)
            {
                SendMode((int) Mode.OFF);
            }

            if (sender == radioButtonPps)
            {
                SendMode((int) Mode.PPS);
            }

            if (sender == radioButtonFree)
            {
                SendMode((int) Mode.FREE);
            }

            if (sender == radioButtonExternal)
            {
                SendMode((int) Mode.EXTERNAL);
            }
        }

        private void buttonFreqInc_Click(object sender, EventArgs e)
        {
           FreqChange(1);
        }

        private void buttonFreqDec_Click(object sender, EventArgs e)
        {
            FreqChange(-1);
        }

        /// <summary>
        /// Steps whichever value the current mode shows; in OFF mode both buttons do nothing. In
        /// FREE with _frequency 0, a decrement calls SendFreq(-1), which clamps to 0.
        /// </summary>
        private void FreqChange(int change)
        {
            switch (_mode)
            {
                case Mode.PPS:
                   SendFreq(_frequency + change);
                    break;
                case Mode.FREE:
                    SendFreq(_frequency + change);
                    break;
                case Mode.EXTERNAL:
                    SendThreshold(_threshold + change);
                    break;
            }
        }

        /// <summary>
        /// Sends the inverse of the last value received rather than the checkbox state, so repeated
        /// clicks before a reply send the same value.
        /// </summary>
        private void CheckBoxNmeaOutput_Click(object sender, EventArgs e)
        {
            SendSerialOutput(!_serialOutput);
        }

        private void checkBoxSystemCoordinate_Click(object sender, EventArgs e)
        {
            SendSystemCoordinate(!_systemCoordinate);
        }

        /// <summary>
        /// Negative values are raised to 0; there is no upper bound.
        /// </summary>
        private void SendThreshold(int threshold)
        {
            if (threshold < 0)
            {
                threshold = 0;
            }
            Presenter.SetProperty(Name, THRESHOLD, threshold);
        }

        private void SendFreq(int freq)
        {
            if (freq < 0)
            {
                freq = 0;
            }
            Presenter.SetProperty(Name, FREQUENCY, freq);
        }

        /// <summary>
        /// Clamps to the Mode range 0..3 before sending.
        /// </summary>
        private void SendMode(int mode)
        {
            if (mode < 0)
            {
                mode = 0;
            }

            if (mode > 3)
            {
                mode = 3;
            }
            Presenter.SetProperty(Name, MODE, mode);
        }

        private void SendSerialOutput(bool enable)
        {
            Presenter.SetProperty(Name, NMEA_OUPUT, enable);
        }

        private void SendSystemCoordinate(bool enable)
        {
            Presenter.SetProperty(Name, SYSTEM_COORDINATE, enable);
        }

        public void OutgoingStreams(List<ICatalogEntry> entries)
        {
            
        }
    }
}
