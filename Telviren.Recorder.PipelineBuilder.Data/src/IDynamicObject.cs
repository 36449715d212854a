/*
 * Describes an object that works as a string-keyed dictionary of values, raises property-change
 * notifications, and carries descriptors for its properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using Telviren.Recorder.ControlMessages;
using Telviren.Recorder.PipelineBuilder.Data;
using Property = Telviren.Recorder.ControlMessages.Property;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    public interface IDynamicObject : INotifyPropertyChanged,
        IDictionary<string, object>, ICollection<KeyValuePair<string, object>>,
        IEnumerable<KeyValuePair<string, object>>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Editors search these descriptors by property name to find per-property metadata such as
        /// valid values.
        /// </summary>
        IEnumerable<DynamicObjectFactory.PropertyDescriptor> PropertyDescriptors { get; set; }
    }
}
