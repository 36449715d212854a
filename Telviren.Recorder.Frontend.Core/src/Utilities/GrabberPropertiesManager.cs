/*
 * Fetches the current property values of grabbers from the recorder client and turns them into
 * typed values using the property descriptors of each grabber's plugin. GetProperties runs on a
 * task. For each grabber whose plugin name matches a known plugin, it sends one asynchronous
 * request tagged with a new Guid. It then blocks until the completion with that Guid arrives,
 * converts the values and adds them to the result. Grabbers are handled one after another, and
 * those without a matching plugin are left out.
 */
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Networking.EventArgs;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace Telviren.Recorder.Frontend.Core.Utilities
{
    public class GrabberPropertiesManager
    {
        private readonly IRecorderClient _recorderClient;
        private readonly IEnumerable<IGrabberPlugin> _plugins;

        public GrabberPropertiesManager(IRecorderClient recorderClient, IEnumerable<IGrabberPlugin> plugins)
        {
            if (plugins == null)
                throw new ArgumentNullException("plugins");

            if (recorderClient == null)
                throw new ArgumentNullException("recorderClient");

            _recorderClient = recorderClient;
            _plugins = plugins;
        }

        public Task<GetPropertiesResult> GetProperties(IEnumerable<GrabberInstance> grabbers)
        {
            return Task<GetPropertiesResult>.Factory.StartNew(() =>
            {
                var result = new GetPropertiesResult();

                foreach (var grabber in grabbers)
                {
                    var plugin = _plugins.FirstOrDefault(x => x.Name == grabber.GrabberPluginName);

                    if (plugin != null)
                    {
                        // The Guid is sent as user state so this handler ignores completions of
                        // other requests raised on the same shared event.
                        var requestId = Guid.NewGuid();
                        Dictionary<string, List<object>> propertyValues = null;

                        var waitHandle = new ManualResetEvent(false);

                        GenericEventHandler<IGetGrabberPropertyValuesCompletedEventArgs> handler = (s, a) =>
                        {
                            if (a.UserState is Guid && (Guid)a.UserState == requestId)
                            {
                                propertyValues = a.PropertyValues;
                                waitHandle.Set();
                            }
                        };

                        // The handler is attached before the request so a quick completion is not
                        // missed, and removed afterwards so handlers do not pile up on the client.
                        _recorderClient.GetGrabberPropertyValuesCompleted += handler;
                        _recorderClient.GetGrabberPropertyValuesAsync(grabber.Name, requestId);

                        // Waits with no timeout, so the task stays blocked until a matching
                        // completion arrives.
                        waitHandle.WaitOne();

                        _recorderClient.GetGrabberPropertyValuesCompleted -= handler;

                        result.Add(grabber, DeserializePropertyValues(propertyValues, plugin.Properties));
                    }
                }

                return result;
            });
        }

        private Dictionary<string, object> DeserializePropertyValues(
            Dictionary<string, List<object>> propertyValues,
            List<IProperty> descriptors)
        {
            var result = new Dictionary<string, object>();

            // Values whose name matches no descriptor of the plugin are dropped.
            foreach (var propertyValuePair in propertyValues)
            {
                var descriptor = descriptors.FirstOrDefault(x => x.Name == propertyValuePair.Key);

                if (descriptor != null)
                {
                    result.Add(descriptor.Name, TransformPropertyValue(descriptor.ValueType, propertyValuePair.Value));
                }
            }

            return result;
        }

        /// <summary>
        /// A single value is converted to its type; any other count is returned as the raw list.
        /// For example, ["5"] for an INTEGER gives 5, while ["5", "6"] stays a list of strings.
        /// </summary>
        private object TransformPropertyValue(string valueType, List<object> values)
        {
            if (values.Count == 1)
            {
                return TransformPropertyValue(valueType, values[0]);
            }

            return values;
        }

        /// <summary>
        /// Values are expected as strings. BOOLEAN is true only for "1". INTEGER and DOUBLE parse
        /// with the invariant culture, so "2.5" reads as 2.5 in any locale. Unknown types pass
        /// through unchanged. A failed cast or parse yields null, which is then stored as the
        /// value.
        /// </summary>
        private object TransformPropertyValue(string valueType, object value)
        {
            try
            {
                switch (valueType)
                {
                    case "BOOLEAN":
                        return (string)value == "1";
                    case "INTEGER":
                        return int.Parse((string)value, CultureInfo.InvariantCulture);
                    case "STRING":
                        return (string)value;
                    case "DOUBLE":
                        return double.Parse((string)value, CultureInfo.InvariantCulture);
                    default:
                        return value;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
