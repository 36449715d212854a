/*
 * Holds a rotation setting for one pipeline component and writes it to the recorder as six
 * component properties: three invert flags and three offsets. TryParse builds a request from a
 * property-value dictionary in which each key maps to a list whose first element is a string. A
 * missing key, an empty list, a non-string element or an unparsable number makes it return false
 * with a null result. TryParse never sets ComponentName, so it must be assigned before Apply.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.Recorder.Interfaces;
using System.Globalization;

namespace Telviren.Recorder.Frontend.Tabs.TransformOrientation
{

    public class SetRotationRequest : ITransformsRequest
    {
        /// <summary>
        /// These keys are shared by Apply and the parse helpers, so properties are read and written
        /// under the same names.
        /// </summary>
        const string RollOffsetKey = "Rotate-X";
        const string PitchOffsetKey = "Rotate-Y";
        const string YawOffsetKey = "Rotate-Z";

        const string RollInvertKey = "Invert-X";
        const string PitchInvertKey = "Invert-Y";
        const string YawInvertKey = "Invert-Z";

        public string ComponentName { get; set; }
        
        public bool RollInvert { get; set; }
        public bool PitchInvert { get; set; }
        public bool YawInvert { get; set; }

        public double Roll { get; set; }
        public double Pitch { get; set; }
        public double Yaw { get; set; }

        /// <summary>
        /// Sends the invert flags first and then the offsets, each as its own call for
        /// ComponentName; nothing from the async calls is observed here.
        /// </summary>
        public void Apply(IRecorderClient client)
        {
            client.SetComponentPropertyValueAsync(ComponentName, RollInvertKey, RollInvert);
            client.SetComponentPropertyValueAsync(ComponentName, PitchInvertKey, PitchInvert);
            client.SetComponentPropertyValueAsync(ComponentName, YawInvertKey, YawInvert);

            client.SetComponentPropertyValueAsync(ComponentName, RollOffsetKey, Roll);
            client.SetComponentPropertyValueAsync(ComponentName, PitchOffsetKey, Pitch);
            client.SetComponentPropertyValueAsync(ComponentName, YawOffsetKey, Yaw);
        }

        /// <summary>
        /// Parse a dictionary of values into a request.
        /// </summary>
        internal static bool TryParse(Dictionary<string, List<object>> values, out SetRotationRequest sr)
        {
            try
            {
                sr = new SetRotationRequest();
                sr.RollInvert = ParseBool(values, RollInvertKey);
                sr.PitchInvert = ParseBool(values, PitchInvertKey);
                sr.YawInvert = ParseBool(values, YawInvertKey);

                sr.Roll = ParseDouble(values, RollOffsetKey);
                sr.Pitch = ParseDouble(values, PitchOffsetKey);
                sr.Yaw = ParseDouble(values, YawOffsetKey);
                return true;
            }
            catch (Exception)
            {
                // The out parameter must be assigned on every path, so failure yields null
                // alongside false.
                sr = null;
                return false;
            }
        }
        static bool ParseBool(Dictionary<string, List<object>> values, string key)
        {
            // Only the exact string "1" counts as true, so "0", "true" or "" all give false. A
            // non-string element throws InvalidCastException, which TryParse catches.
            return (string)values[key][0] == "1";
        }
        static double ParseDouble(Dictionary<string, List<object>> values, string key)
        {
            // InvariantCulture makes "12.5" parse as 12.5 whatever the machine locale. A missing
            // key throws KeyNotFoundException, and an empty list throws on [0].
            return double.Parse((string)values[key][0], CultureInfo.InvariantCulture);
        }

    }
}
