/*
 * Builds the property descriptor lists that feed the pipeline builder's dynamic property objects.
 * Plugin-based lists start from CreatePropertyDescriptors, which wraps each plugin IProperty and
 * attaches attribute descriptions for a collection editor, required validation and category.
 * Grabber lists then merge in the reader plugin's properties, append a string Name property and
 * add numbered StreamIndex properties in the Streams category. Designer items and connections are
 * described by reflection instead, using their public declared instance properties that are not
 * marked non-browsable.
 */
using Telviren.Recorder.PipelineBuilder.Data;
using Telviren.Recorder.PipelineBuilder.PropertyGrid;
using Telviren.SDK.Recorder.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Telviren.Recorder.PipelineBuilder
{
	internal class PropertyFactory
	{
		/// <summary>
		/// Keeps only the grabber properties whose names start with the device name and shows them
		/// without it, so for a device named Cam1 the property Cam1Address is displayed as Address.
		/// Replace strips every occurrence of the name, not just the prefix. Unlike
		/// GetPropertiesForGrabber, this method reads grabberReaderPlugin.Properties without a null
		/// check, so callers must supply a reader plugin.
		/// </summary>
		internal static IEnumerable<DynamicObjectFactory.PropertyDescriptor> GetPropertiesForNetFinder(IDiscoveredDevice discoveredDevice, IGrabberPlugin grabberPlugin, IPipelineComponentPlugin grabberReaderPlugin)
		{
			var netFinderProperties = CreatePropertyDescriptors(grabberPlugin.Properties);
			netFinderProperties = netFinderProperties.Where(x => x.Name.StartsWith(discoveredDevice.Name)).ToList();
			netFinderProperties.ForEach(x => x.DisplayName = x.Name.Replace(discoveredDevice.Name, ""));
			// The reader plugin's GrabberName property is left out of the merged list, and a plain
			// string Name property is then appended after both plugin sets.
			netFinderProperties.AddRange(CreatePropertyDescriptors(grabberReaderPlugin.Properties).Where(x => x.Name != "GrabberName"));
			netFinderProperties.Add(new DynamicObjectFactory.PropertyDescriptor("Name", typeof(string)));
			if (grabberPlugin.GrabberStreamIndexConfiguration != null)
			{
				netFinderProperties.AddRange(CreateGrabberStreamIndexPropertyDescriptors(grabberPlugin.GrabberStreamIndexConfiguration));
			}
			return netFinderProperties;
		}

		internal static IEnumerable<DynamicObjectFactory.PropertyDescriptor> GetPropertiesForGrabber(IGrabberPlugin grabberPlugin, IPipelineComponentPlugin grabberReaderPlugin)
		{
			var grabberProperties = CreatePropertyDescriptors(grabberPlugin.Properties);
			// Without a GrabberReader plugin the grabber keeps its own properties only.
			if (grabberReaderPlugin != null)
			{
				grabberProperties.AddRange(CreatePropertyDescriptors(grabberReaderPlugin.Properties).Where(x => x.Name != "GrabberName"));
			}
			grabberProperties.Add(new DynamicObjectFactory.PropertyDescriptor("Name", typeof(string)));
			if (grabberPlugin.GrabberStreamIndexConfiguration != null)
			{
				grabberProperties.AddRange(CreateGrabberStreamIndexPropertyDescriptors(grabberPlugin.GrabberStreamIndexConfiguration));
			}

			return grabberProperties;
		}

		/// <summary>
		/// Makes one entry per stream index up to MaximumStreamIndexCount and flags the first
		/// MinimumStreamIndexCount of them, so a minimum of 1 and a maximum of 3 give true, false,
		/// false. If either count is negative, the list stays empty and no stream properties are
		/// produced.
		/// </summary>
		private static IEnumerable<DynamicObjectFactory.PropertyDescriptor> CreateGrabberStreamIndexPropertyDescriptors(IGrabberStreamIndexConfiguration config)
		{
			var streamIndexIsRequiredList = new List<bool>();
			if (config.MinimumStreamIndexCount >= 0 && config.MaximumStreamIndexCount >= 0)
			{
				for (int i = 0; i < config.MaximumStreamIndexCount; i++)
				{
					var isRequired = i < config.MinimumStreamIndexCount;

					streamIndexIsRequiredList.Add(isRequired);
				}

			}

			return BuildStreamIndexPropertyList(streamIndexIsRequiredList);
		}

		/// <summary>
		/// Names the properties StreamIndex1, StreamIndex2 and so on, numbered from 1 in invariant
		/// culture, while a single index is named plain StreamIndex. Each is a ushort in the
		/// Streams category, which PropertyUtilities later uses to find them. Because this is an
		/// iterator, the descriptors are created only when the caller enumerates, here during
		/// AddRange.
		/// </summary>
		private static IEnumerable<DynamicObjectFactory.PropertyDescriptor> BuildStreamIndexPropertyList(List<bool> streamIndexIsRequiredList)
		{
			for (int i = 0; i < streamIndexIsRequiredList.Count; i++)
			{
				//If there is only 1 StreamIndex, make it .StreamIndex
				var append = streamIndexIsRequiredList.Count == 1 ? string.Empty : (i + 1).ToString(CultureInfo.InvariantCulture);

				yield return new DynamicObjectFactory.PropertyDescriptor("StreamIndex" + append, typeof(ushort)) { Category = "Streams" };
			}
		}

		internal static IEnumerable<DynamicObjectFactory.PropertyDescriptor> GetPropertiesForComponent(IPipelineComponentPlugin plugin)
		{
			var componentProperties = CreatePropertyDescriptors(plugin.Properties);
			componentProperties.Add(new DynamicObjectFactory.PropertyDescriptor("Name", typeof(string)));

			return componentProperties;
		}

		/// <summary>
		/// Wraps each IProperty in a descriptor and records attributes as
		/// constructor-plus-arguments descriptions rather than attribute instances. It adds an
		/// editor for collections of non-primitive elements, Required when the descriptor is
		/// required, and Category when it has a non-empty category. Output order follows the input,
		/// and an empty input yields an empty list.
		/// </summary>
		private static List<DynamicObjectFactory.PropertyDescriptor> CreatePropertyDescriptors(IEnumerable<IProperty> properties)
		{
			List<DynamicObjectFactory.PropertyDescriptor> result = new List<DynamicObjectFactory.PropertyDescriptor>();

			foreach (var property in properties)
			{
				var propertyDescriptor = new DynamicObjectFactory.PropertyDescriptor(property);

				if (propertyDescriptor != null)
				{
					// IsPrimitiveType treats a null element type as non-primitive, so a collection
					// whose element type is unknown also gets the collection editor.
					if (propertyDescriptor.IsCollection && !IsPrimitiveType(propertyDescriptor.GetCollectionElementType()))
					{
						propertyDescriptor.Attributes.Add(GetCollectionEditorAttribute());
					}

					if (propertyDescriptor.IsRequired)
					{
						propertyDescriptor.Attributes.Add(GetRequiredValidationAttribute());
					}
					if (!string.IsNullOrEmpty(propertyDescriptor.Category))
					{
						propertyDescriptor.Attributes.Add(GetCategoryAttribute(propertyDescriptor.Category));
					}

					result.Add(propertyDescriptor);
				}
			}

			return result;
		}

		private static DynamicObjectFactory.PropertyDescriptor.AttributeDescriptor GetCategoryAttribute(string category)
		{
			var attrConstructor = typeof(CategoryAttribute).GetConstructor(new[] { typeof(string) });
			var attrArguments = new object[] { category };

			return new DynamicObjectFactory.PropertyDescriptor.AttributeDescriptor()
			{
				Arguments = attrArguments,
				Constructor = attrConstructor
			};
		}

		private static DynamicObjectFactory.PropertyDescriptor.AttributeDescriptor GetRequiredValidationAttribute()
		{
			var attrConstructor = typeof(RequiredAttribute).GetConstructor(new Type[0]);
			var attrArguments = new object[0];

			return new DynamicObjectFactory.PropertyDescriptor.AttributeDescriptor()
			{
				Arguments = attrArguments,
				Constructor = attrConstructor
			};
		}

		private static DynamicObjectFactory.PropertyDescriptor.AttributeDescriptor GetCollectionEditorAttribute()
		{
			// Uses the EditorAttribute(Type, Type) constructor, with the toolkit's
			// CollectionEditor given as both the editor type and the base type.
			var attrConstructor = typeof(EditorAttribute).GetConstructor(new[] { typeof(Type), typeof(Type) });
			var attrArguments = new object[] { typeof(CollectionEditor), typeof(CollectionEditor) };

			return new DynamicObjectFactory.PropertyDescriptor.AttributeDescriptor()
			{
				Arguments = attrArguments,
				Constructor = attrConstructor
			};
		}

		private static bool IsPrimitiveType(Type type)
		{
			// Any value type, including enums and structs, counts as primitive here, as does
			// string.
			return (type != null && type.IsValueType) || type == typeof(string);
		}

		/// <summary>
		/// Only public instance properties declared on the item's runtime type are listed, since
		/// DeclaredOnly leaves out those inherited from base classes.
		/// </summary>
		internal static IEnumerable<DynamicObjectFactory.PropertyDescriptor> GetPropertiesForComponent(PipelineComponentDesignerItem componentItem)
		{
			return componentItem.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
				   .Where(p => IsBrowsable(p))
				   .Select(p => new DynamicObjectFactory.PropertyDescriptor(p));
		}

		private static bool IsBrowsable(PropertyInfo property)
		{
			// All returns true on an empty sequence, so a property with no BrowsableAttribute
			// counts as browsable.
			return property.GetCustomAttributes(typeof(BrowsableAttribute), true)
				.Cast<BrowsableAttribute>()
				.All(x => x.Browsable);
		}

		/// <summary>
		/// Applies the same reflection rule as the designer-item overload to the connection's
		/// runtime type.
		/// </summary>
		internal static IEnumerable<DynamicObjectFactory.PropertyDescriptor> GetPropertiesForConnection(Connection newConnection)
		{
			return newConnection.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
				   .Where(p => IsBrowsable(p))
				   .Select(p => new DynamicObjectFactory.PropertyDescriptor(p));
		}
	}
}
