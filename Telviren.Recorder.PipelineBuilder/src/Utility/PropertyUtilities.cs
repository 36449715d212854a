/*
 * Finds the Streams-category descriptors, which are the StreamIndex properties that
 * PropertyFactory builds. It then reads their values from a dynamic object and converts each to T
 * with Convert.ChangeType, keeping the descriptors' order.
 */
using Telviren.Recorder.PipelineBuilder.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.Recorder.PipelineBuilder.Utility
{
	static class PropertyUtilities
	{
		internal static List<DynamicObjectFactory.PropertyDescriptor> GetStreamIndexProperties( IDynamicObject propertiesObject )
		{
			return propertiesObject.PropertyDescriptors.Where( x => x.Category == "Streams" ).ToList();
		}

		internal static List<T> GetPropertyValues<T>( IDynamicObject propertiesObject, List<DynamicObjectFactory.PropertyDescriptor> properties )
		{
			return properties.Select( x => (T)Convert.ChangeType( propertiesObject[x.Name], typeof( T ) ) ).ToList();
		}
	}
}
