using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.Types;

namespace Telviren.SDK.Data.FileFormat.Legacy
{
  /// <summary>
  /// Represents a binder to support deserialization of Telviren v. 1.0 index and trajectory files, which refer to a wrongly named namespace of serializable classes.
  /// This binder corrects this issue when deserializing Telviren v. 1.0 v. object files.
  /// </summary>
  public sealed class NewNamespaceSerializationBinder : SerializationBinder
  {
    public override Type BindToType(string assemblyName, string typeName)
    {
      // A binder that redirects type loading for legacy objects. Because the classes for the SDK framework are in a different assembly than previous telviren.net v1.x, we have to find out the namespace and assembly of the types to instantiate before deserializing them.
      Assembly assembly = typeof(SerializebleImage).Assembly;
      var shortName = typeName.Split(new[] { '.', '+' }, StringSplitOptions.RemoveEmptyEntries).Last();

      // look in our data assembly first, assuming the type has a new name
      string legacyShortName = shortName.Replace("Serializeble", "Serializable");
      Type type = FindTypeByShortName(assembly, legacyShortName);

      // if that doesn't succeed, try to find an old one instead
      if (type == null)
      {
        type = FindTypeByShortName(assembly, shortName);
      }

      // The formatter loads any type the file names when the binder returns null, so outside
      // this assembly only the framework's plain value types (such as a codec's Guid) are bound.
      if (type == null)
      {
        type = typeof(object).Assembly.GetType(typeName);
        if (type == null || !type.IsValueType || type.IsGenericType)
          throw new SerializationException("Type not allowed in a recording: " + typeName);
      }

      return type;
    }

    private static Type FindTypeByShortName(Assembly assembly, string shortTypeName)
    {
      var allMatchingTypes = new List<Type>();
      try
      {
        allMatchingTypes =
          assembly.GetTypes()
                .Where(t => t.Name.Equals(shortTypeName, StringComparison.OrdinalIgnoreCase))
                .ToList();
      }
      catch (ReflectionTypeLoadException e)
      {
        Console.WriteLine(e.ToString());
      }

      Type type = null;
      if (allMatchingTypes.Count == 1)
      {
        // simple case - only one class to choose from
        type = allMatchingTypes[0];
      }
      else if (allMatchingTypes.Count > 1)
      {
        // ambiguity - decide which one of the matching types to return: the legacy data types
        // stand beside SerializebleImage, while every type here starts with "Telviren"
        type = allMatchingTypes.FirstOrDefault(x => x.Namespace == typeof(SerializebleImage).Namespace);
        // if no old types match, then just grab the first one
        type = type ?? allMatchingTypes[0];
      }

      return type;
    }
  }
}
