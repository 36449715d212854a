// Stand-in for CommandLineParser 1.9: Parser.ParseArguments(args, options) fills an options object
// whose properties carry 1.9's [Option] / [OptionArray]. The parsing is done by the served
// CommandLineParser 2.x (embedded, see CommandLineParser.csproj): a type with 2.x's attributes is
// emitted for the options type, parsed by 2.x, and its values copied back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;

namespace CommandLine
{
    public class Parser
    {
        private static readonly Assembly Library = LoadLibrary();
        private static readonly ModuleBuilder Module = AppDomain.CurrentDomain
            .DefineDynamicAssembly(new AssemblyName("CommandLine.Options2"), AssemblyBuilderAccess.Run)
            .DefineDynamicModule("CommandLine.Options2");
        private static readonly Dictionary<Type, Type> Emitted = new Dictionary<Type, Type>();

        /// <summary>
        /// Sets the options' default values, then the values given in the arguments. Returns false,
        /// with the defaults kept, when the arguments do not parse.
        /// </summary>
        public bool ParseArguments(string[] args, object options)
        {
            var properties = options.GetType().GetProperties()
                .Where(x => x.GetCustomAttributes(typeof(OptionAttribute), true).Any()).ToList();
            foreach (var property in properties)
            {
                var attribute = Option(property);
                if (attribute.DefaultValue != null)
                {
                    property.SetValue(options, attribute.DefaultValue, null);
                }
            }

            var type = EmitOptionsType(options.GetType(), properties);
            var parser = Activator.CreateInstance(Library.GetType("CommandLine.Parser"), Settings());
            var parse = parser.GetType().GetMethods()
                .Single(x => x.Name == "ParseArguments" && x.IsGenericMethod && x.GetParameters().Length == 1)
                .MakeGenericMethod(type);
            var result = parse.Invoke(parser, new object[] { args });
            if (result.GetType().GetProperty("Tag").GetValue(result, null).ToString() != "Parsed")
            {
                return false;
            }

            var parsed = result.GetType().GetProperty("Value").GetValue(result, null);
            foreach (var property in properties)
            {
                var value = type.GetProperty(property.Name).GetValue(parsed, null);
                if (value != null && property.PropertyType.IsArray)
                {
                    var values = ((IEnumerable)value).Cast<object>().ToArray();
                    var array = Array.CreateInstance(property.PropertyType.GetElementType(), values.Length);
                    Array.Copy(values, array, values.Length);
                    value = array;
                }
                if (value != null)
                {
                    property.SetValue(options, value, null);
                }
            }
            return true;
        }

        private static OptionAttribute Option(PropertyInfo property)
        {
            return (OptionAttribute)property.GetCustomAttributes(typeof(OptionAttribute), true).First();
        }

        /// <summary>2.x's settings: no help or version options of its own, repeated options allowed.</summary>
        private static Delegate Settings()
        {
            var settingsType = Library.GetType("CommandLine.ParserSettings");
            var settings = Expression.Parameter(settingsType, "settings");
            var body = Expression.Block(
                Expression.Assign(Expression.Property(settings, "AutoHelp"), Expression.Constant(false)),
                Expression.Assign(Expression.Property(settings, "AutoVersion"), Expression.Constant(false)),
                Expression.Assign(Expression.Property(settings, "AllowMultiInstance"), Expression.Constant(true)),
                Expression.Assign(Expression.Property(settings, "HelpWriter"), Expression.Constant(Console.Error, typeof(TextWriter))));
            return Expression.Lambda(typeof(Action<>).MakeGenericType(settingsType), body, settings).Compile();
        }

        /// <summary>A public type with one property per option, carrying 2.x's OptionAttribute.</summary>
        private static Type EmitOptionsType(Type optionsType, List<PropertyInfo> properties)
        {
            lock (Emitted)
            {
                Type type;
                if (Emitted.TryGetValue(optionsType, out type))
                {
                    return type;
                }

                var optionAttribute = Library.GetType("CommandLine.OptionAttribute");
                var builder = Module.DefineType(optionsType.FullName + ".Options2", TypeAttributes.Public | TypeAttributes.Class);
                foreach (var property in properties)
                {
                    // 2.x takes the values of an option array as an IEnumerable<T>.
                    var propertyType = property.PropertyType.IsArray
                        ? typeof(IEnumerable<>).MakeGenericType(property.PropertyType.GetElementType())
                        : property.PropertyType;
                    var field = builder.DefineField("_" + property.Name, propertyType, FieldAttributes.Private);
                    var definition = builder.DefineProperty(property.Name, PropertyAttributes.None, propertyType, null);
                    const MethodAttributes accessor = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;

                    var getter = builder.DefineMethod("get_" + property.Name, accessor, propertyType, Type.EmptyTypes);
                    var il = getter.GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldfld, field);
                    il.Emit(OpCodes.Ret);
                    definition.SetGetMethod(getter);

                    var setter = builder.DefineMethod("set_" + property.Name, accessor, null, new[] { propertyType });
                    il = setter.GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldarg_1);
                    il.Emit(OpCodes.Stfld, field);
                    il.Emit(OpCodes.Ret);
                    definition.SetSetMethod(setter);

                    var option = Option(property);
                    var named = new List<PropertyInfo> { optionAttribute.GetProperty("HelpText") };
                    var values = new List<object> { option.HelpText ?? "" };
                    if (option.DefaultValue != null)
                    {
                        named.Add(optionAttribute.GetProperty("Default"));
                        values.Add(option.DefaultValue);
                    }
                    definition.SetCustomAttribute(new CustomAttributeBuilder(
                        optionAttribute.GetConstructor(new[] { typeof(char), typeof(string) }),
                        new object[] { option.ShortName, option.LongName },
                        named.ToArray(), values.ToArray()));
                }
                type = builder.CreateType();
                Emitted[optionsType] = type;
                return type;
            }
        }

        private static Assembly LoadLibrary()
        {
            using (var stream = typeof(Parser).Assembly.GetManifestResourceStream("commandline2/CommandLine.dll"))
            {
                var bytes = new MemoryStream();
                stream.CopyTo(bytes);
                var library = Assembly.Load(bytes.ToArray());
                // The emitted options types name 2.x's assembly, which was not loaded from a file.
                AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                    args.Name == library.FullName ? library : null;
                return library;
            }
        }
    }
}
