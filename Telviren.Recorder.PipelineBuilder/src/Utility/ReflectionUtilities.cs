using System.Reflection;
using System.Runtime.CompilerServices;

namespace Telviren.Recorder.PipelineBuilder.Utility
{
    /// <summary>
    /// Matches properties by name and exact type only, so a property whose type differs even by
    /// nullability or a derived type is skipped without error.
    /// </summary>
    static class ReflectionUtilities
    {
        /// <summary>
        /// Copies all the properties in the source object to the destination object.
        /// The copying is based on name and property type only, not anything clever like inheritance and interfaces.
        /// </summary>
        /// 
        /// <typeparam name="TSource">The source type.</typeparam>
        /// <typeparam name="TDestination">The destination type.</typeparam>
        /// <param name="source">The source object.</param>
        /// <param name="destination">The destination object.</param>
        public static void CopyProperties<TSource, TDestination>(TSource source, TDestination destination)
        {
            // A null on either side is a silent no-op rather than an exception.
            if (source == null || destination == null)
            {
                return;
            }

            // GetType() reads the runtime types, so properties of derived classes take part even
            // when TSource or TDestination is a base type.
            PropertyInfo[] sourceProps = source.GetType().GetProperties();
            PropertyInfo[] destinationProps = destination.GetType().GetProperties();

            foreach (PropertyInfo sourceProp in sourceProps)
            {
                foreach (PropertyInfo destinationProp in destinationProps)
                {
                    if (sourceProp.Name == destinationProp.Name && sourceProp.PropertyType == destinationProp.PropertyType)
                    {
                        // A read-only destination property with a matching name and type makes
                        // SetValue throw, and nothing here catches it.
                        destinationProp.SetValue(
                            destination,
                            sourceProp.GetValue(source, null),
                            null);
                    }
                }
            }
        }
    }
}
