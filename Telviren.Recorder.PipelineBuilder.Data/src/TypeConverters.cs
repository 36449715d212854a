/*
 * Gives each pipeline property value type a converter to and from text. StringTypeConverter
 * handles the TypeConverter plumbing: strings go to the subclass's FromString, values of T go to
 * its ToString(T), and anything else falls through to the base TypeConverter. Each subclass only
 * binds these two methods to its type's own parse and format calls.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    /// <summary>
    /// Turns a property value type into the text that a pipeline stores and back: the serializer
    /// writes it through ConvertTo(string), loading and the property grid read it through
    /// ConvertFrom.
    /// </summary>
    public abstract class StringTypeConverter<T> : TypeConverter where T : class
    {
        protected abstract T FromString(string value);
        /// <summary>
        /// This is an overload that takes T, separate from object.ToString.
        /// </summary>
        protected abstract string ToString(T value);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Input that is not a string goes to the base TypeConverter, which throws
            // NotSupportedException for types it cannot convert.
            var text = value as string;
            return text != null ? FromString(text) : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The as cast, allowed by the class constraint on T, gives null for a null value or a
            // value of another type. Both fall through to the base, which turns a value into text
            // with its own ToString when the target is string.
            var typed = value as T;
            if (destinationType == typeof(string) && typed != null) return ToString(typed);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public class FilesizeTypeConverter : StringTypeConverter<FileSize>
    {
        /// <summary>
        /// FileSize has its own parser, and its ToString gives the text that is stored.
        /// </summary>
        protected override FileSize FromString(string value) { return FileSize.FromString(value); }
        protected override string ToString(FileSize value) { return value.ToString(); }
    }

    public class FileSelectionTypeConverter : StringTypeConverter<FileSelection>
    {
        protected override FileSelection FromString(string value) { return FileSelection.DeserializeFromString(value); }
        protected override string ToString(FileSelection value) { return FileSelection.SerializeToString(value); }
    }

    public class KVPListTypeConverter : StringTypeConverter<KVPList>
    {
        protected override KVPList FromString(string value) { return KVPList.DeserializeFromString(value); }
        protected override string ToString(KVPList value) { return KVPList.SerializeToString(value); }
    }

    public class PropertyEpsgTypeConverter : StringTypeConverter<PropertyEpsg>
    {
        /// <summary>
        /// The EPSG text is kept exactly as given, without parsing or checking, and is written back
        /// unchanged.
        /// </summary>
        protected override PropertyEpsg FromString(string value) { return new PropertyEpsg { Value = value }; }
        protected override string ToString(PropertyEpsg value) { return value.Value; }
    }

    public class PropertyFileSelectionTypeConverter : StringTypeConverter<PropertyFileSelection>
    {
        protected override PropertyFileSelection FromString(string value) { return PropertyFileSelection.DeserializeFromString(value); }
        protected override string ToString(PropertyFileSelection value) { return PropertyFileSelection.SerializeToString(value); }
    }

    public class SensorConfigurationTypeConverter : StringTypeConverter<SensorConfiguration>
    {
        protected override SensorConfiguration FromString(string value) { return SensorConfiguration.DeserializeFromString(value); }
        protected override string ToString(SensorConfiguration value) { return SensorConfiguration.SerializeToString(value); }
    }
}
