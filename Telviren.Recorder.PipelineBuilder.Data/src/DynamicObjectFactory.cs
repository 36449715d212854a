/*
 * Builds property-grid objects at run time. Given a type name and a list of PropertyDescriptor
 * entries, CreateInstance emits a new class deriving from DynamicObject<T>, where T is the class
 * itself. The class gets one field-backed property for each descriptor that has a PropertyType;
 * CreateInstance then creates an instance and fills in defaults. Descriptors come from reflected
 * properties, from a name and type, or from SDK IProperty definitions whose value-type strings are
 * mapped to CLR types. Each emitted property carries ComponentModel and Xceed PropertyGrid
 * attributes taken from its descriptor, and its setter stores the value and then calls
 * RaisePropertyChanged. MakePropertiesReadOnly rebuilds an existing object as a new type, with
 * chosen properties marked read-only, and copies its values across.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Telviren.SDK.Recorder.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Telviren.Recorder.PipelineBuilder.Data
{ 
    /// <summary>
    /// Holds no state of its own; every CreateInstance call builds and finalizes a separate type in
    /// a new dynamic assembly.
    /// </summary>
    public class DynamicObjectFactory
    {
        /// <summary>
        /// Describes one property to emit: its CLR type, grid metadata and extra attributes to
        /// replay. CreateInstance reads the list and also stores it on the built object as
        /// PropertyDescriptors.
        /// </summary>
        public class PropertyDescriptor
        {

            /// <summary>
            /// Records a custom attribute as a constructor plus positional arguments, replayed with
            /// CustomAttributeBuilder when the property is emitted; named arguments are not
            /// recorded.
            /// </summary>
            public class AttributeDescriptor
            {
                public ConstructorInfo Constructor { get; set; }

                public object[] Arguments { get; set; }
            }
            private string _name;

            /// <summary>
            /// IsReadonly is true when any ReadOnlyAttribute on the property, inherited ones
            /// included, has IsReadOnly set. Description comes from the first DescriptionAttribute,
            /// and every custom attribute is also recorded in Attributes so the emitted property
            /// receives it again.
            /// </summary>
            public PropertyDescriptor(PropertyInfo reflectionProperty)
            {
                this.Name = reflectionProperty.Name;
                this.Aliases = new List<string>().AsReadOnly();
                this.PropertyType = reflectionProperty.PropertyType;
                this.IsReadonly = reflectionProperty.GetCustomAttributes(typeof(ReadOnlyAttribute), true).Cast<ReadOnlyAttribute>().Any(x => (x.IsReadOnly));
                var descriptionAttribute =
                    reflectionProperty.GetCustomAttributes(typeof(DescriptionAttribute), true)
                        .Cast<DescriptionAttribute>()
                        .FirstOrDefault();
                if (descriptionAttribute != null)
                {
                    this.Description = descriptionAttribute.Description;
                }

                this.Attributes.AddRange(GetAttributesFromProperty(reflectionProperty));
            }



            /// <summary>
            /// Minimal descriptor with no category, description or attributes; DisplayName stays
            /// null, so the emitted property displays its Name.
            /// </summary>
            public PropertyDescriptor(string name, Type type)
            {
                this.Name = name;
                this.PropertyType = type;
                this.IsReadonly = false;
                this.Aliases = new List<string>().AsReadOnly();
            }

            /// <summary>
            /// PropertyType ends up null when ValueType is a name MapValueType does not know. Such
            /// a descriptor gets no default here, and CreateInstance emits no member for it, though
            /// it stays in PropertyDescriptors.
            /// </summary>
            public PropertyDescriptor(SDK.Recorder.Interfaces.IProperty property)
            {
                this.IsCollection = property.IsCollectionProperty;
                this.Name = property.Name;
                this.Aliases = property.Aliases;
                // Optional properties map to nullable integer, boolean or double, and collection
                // properties are wrapped in ObservableCollection, so IsCollection has to be
                // assigned before this call reads it.
                this.PropertyType = MapValueType(property.ValueType, !property.Required, IsCollection);
                this.IsReadonly = false;
                this.Category = property.Category;
                this.IsRequired = property.Required;
                this.ValidValues = property.ValidValues ?? GetValidValuesForPropertyType(property.ValueType);
                this.Description = property.Description;
                this.SuggestedValueCallback = property.SuggestedValueCallback;

                // No default is parsed when the string is null or empty, or when the value type
                // was not recognised.
                if (!string.IsNullOrEmpty(property.DefaultValue) && this.PropertyType != null)
                {
                    // The string is parsed against the final type, which for a collection property
                    // is the ObservableCollection type rather than the element type.
                    this.DefaultValue = PropertyValueDeserializer.DeserializeFromString(property.DefaultValue, this.PropertyType);
                }

            }

            private List<string> GetValidValuesForPropertyType(string valueType)
            {
                return null;
            }

            /// <summary>
            /// Lazily yields one AttributeDescriptor for each attribute data entry; the
            /// constructor's AddRange enumerates it immediately.
            /// </summary>
            private IEnumerable<AttributeDescriptor> GetAttributesFromProperty(PropertyInfo reflectionProperty)
            {
                var attributes = reflectionProperty.GetCustomAttributesData();
                foreach (var attribute in attributes)
                {
                    var descriptor = new AttributeDescriptor();
                    // Each typed argument is reduced to its raw Value, in declaration order, to
                    // line up with the constructor's parameters.
                    descriptor.Arguments = attribute.ConstructorArguments.Select(x => x.Value).ToArray();
                    descriptor.Constructor = attribute.Constructor;
                    yield return descriptor;
                }
            }




            /// <summary>
            /// Matches case-insensitively through ToLowerInvariant, so "Integer" and "INTEGER" both
            /// give int; a null valueType throws, and unknown names return null. Example: "double"
            /// with nullable and collection both true gives ObservableCollection&lt;double?&gt;,
            /// while "timespan" with nullable true still gives TimeSpan, because only integer,
            /// boolean and double honour the flag.
            /// </summary>
            private static Type MapValueType(string valueType, bool nullable, bool collection)
            {
                Type type = null;

                switch (valueType.ToLowerInvariant())
                {
                    case "string":
                        type = typeof(string);
                        break;
                    case "integer":
                        type = nullable ? typeof(int?) : typeof(int);
                        break;
                    case "filesize":
                        type = typeof(FileSize);
                        break;
                    case "timespan":
                        type = typeof(TimeSpan);
                        break;
                    case "boolean":
                        type = nullable ? typeof(bool?) : typeof(bool);
                        break;
                    // "blob" yields File, whereas "file" below yields PropertyFileSelection.
                    case "blob":
                        type = typeof(File);
                        break;
                    case "double":
                        type = nullable ? typeof(double?) : typeof(double);
                        break;
                    case "epsg":
                        type = typeof(PropertyEpsg);
                        break;
                    case "sensorconfiguration":
                        type = typeof(SensorConfiguration);
                        break;
                    case "directory":
                        type = typeof(Directory);
                        break;
                    case "kvplist":
                        type = typeof(KVPList);
                        break;
                    case "file":
                        type = typeof(PropertyFileSelection);
                        break;

                    default:
                        return null;
                }
                if (type != null)
                {
                    // Wrapping happens after the nullable choice, so the element type already
                    // reflects it.
                    if (collection)
                    {
                        type = typeof(ObservableCollection<>).MakeGenericType(type);
                    }
                }
                return type;
            }

            public string Name
            {
                get { return this._name; }

                set
                {
                    this._name = value;
                 

                }
            }

            public string DisplayName { get; set; }
            /// <summary>
            /// Set only by the constructors, either to an empty read-only list or to the SDK
            /// property's aliases.
            /// </summary>
            public ReadOnlyCollection<string> Aliases { get; private set; }
            public string Description { get; set; }
            public Type PropertyType { get; set; }
            public bool IsReadonly { get; set; }
            public bool IsCollection { get; set; }
            public bool IsRequired { get; set; }
            public List<string> ValidValues { get; set; }
            public string Category { get; set; }
            public object DefaultValue { get; set; }
            /// <summary>
            /// When non-null, AddPropertyAttributes attaches DynamicSuggestionsTypeEditor to the
            /// emitted property.
            /// </summary>
            public Func<string, IEnumerable<SDK.Recorder.Interfaces.EventArgs.SuggestedValue>> SuggestedValueCallback { get; private set; }

            private List<AttributeDescriptor> _attributes = new List<AttributeDescriptor>();
            /// <summary>
            /// Returns the live list, so entries added before CreateInstance are replayed onto the
            /// emitted property.
            /// </summary>
            public List<AttributeDescriptor> Attributes
            {
                get { return _attributes; }
            }

            /// <summary>
            /// Returns null when IsCollection is false or when PropertyType implements no
            /// IList&lt;T&gt;; otherwise it returns T. For ObservableCollection&lt;int?&gt; the
            /// result is int?. If IsCollection is true and PropertyType is null, this throws.
            /// </summary>
            public Type GetCollectionElementType()
            {
                if (!this.IsCollection)
                {
                    return null;
                }
                var genericInterface =
                    this.PropertyType.GetInterfaces()
                        .FirstOrDefault(
                            x =>
                                x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IList<>));
                if (genericInterface == null)
                {
                    return null;
                }
                else
                {
                    return genericInterface.GetGenericArguments()[0];
                }
            }

            /// <summary>
            /// The text form is the Name alone.
            /// </summary>
            public override string ToString()
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Forwards the params array to the enumerable overload.
        /// </summary>
        public static IDynamicObject CreateInstance(string name, params PropertyDescriptor[] properties)
        {
            return CreateInstance(name, properties.AsEnumerable());
        }

        /// <summary>
        /// The type must be fully defined and its type initializer closed before CreateType, and
        /// PropertyDescriptors is set before defaults are applied through the indexer. properties
        /// is enumerated three times (emit, store, defaults), so a lazy sequence is evaluated again
        /// each time.
        /// </summary>
        public static IDynamicObject CreateInstance(string name, IEnumerable<PropertyDescriptor> properties)
        {
            var assemblyName = new AssemblyName("DynamicObjectFactoryAssembly");
            // A run-only assembly and a module with a Guid name are created on every call, so the
            // same type name can be built repeatedly without clashing.
            AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
            ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule(Guid.NewGuid().ToString());

            // Defined with the non-generic DynamicObject as parent first, because the generic
            // parent needs tb to exist as its type argument.
            TypeBuilder tb = moduleBuilder.DefineType(name, TypeAttributes.Public, typeof(DynamicObject));

            // The parent becomes DynamicObject<T> closed over the class being built; for example,
            // building "Settings" gives Settings : DynamicObject<Settings>.
            tb.SetParent(typeof(DynamicObject<>).MakeGenericType(tb));



            tb.AddInterfaceImplementation(typeof(IDynamicObject));

            // The public constructor that Activator calls below, written out because Mono does not
            // add it by itself over a parent built from tb.
            var parent = typeof(DynamicObject<>).MakeGenericType(tb);
            // A generic type instantiated over a TypeBuilder cannot be searched for constructors
            // directly. The non-public parameterless constructor of the open DynamicObject<> is
            // therefore mapped onto the instantiation through TypeBuilder.GetConstructor.
            var baseConstructor = TypeBuilder.GetConstructor(parent, typeof(DynamicObject<>).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null));
            ILGenerator constructorGenerator = tb.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes).GetILGenerator();
            constructorGenerator.Emit(OpCodes.Ldarg_0);
            constructorGenerator.Emit(OpCodes.Call, baseConstructor);
            constructorGenerator.Emit(OpCodes.Ret);
            CreateIndexer(tb);

            // The type initializer's IL stays open while properties are added and is ended with
            // Ret only after the loop.
            ILGenerator staticConstructorGenerator = CreateStaticConstructor(tb);

           



            foreach (PropertyDescriptor property in properties)
            {
                // Descriptors with a null PropertyType, such as unknown SDK value types, get no
                // field or property.
                if (property.PropertyType != null)
                {
                    CreateProperty(tb, property, staticConstructorGenerator, moduleBuilder);
                }
            }

            staticConstructorGenerator.Emit(OpCodes.Ret);
            // CreateType finalizes the class, and Activator relies on the public parameterless
            // constructor emitted above.
            var dynamicObject = (IDynamicObject) Activator.CreateInstance(tb.CreateType());
            dynamicObject.PropertyDescriptors = properties;
            // Defaults are assigned on the finished instance by property name.
            ApplyDefaultValues(dynamicObject, properties);
            return dynamicObject;
        }

        /// <summary>
        /// File and Directory properties always receive a fresh empty instance first, and a
        /// non-null DefaultValue then replaces it in the generic step. Example: a File descriptor
        /// whose default is null ends up holding a new File(). Other types keep the field's zero or
        /// null value when DefaultValue is null. The checks compare types exactly, so a collection
        /// of File gets no fresh instance.
        /// </summary>
        private static void ApplyDefaultValues(IDynamicObject result, IEnumerable<PropertyDescriptor> properties)
        {
            foreach (var prop in properties)
            {
                if (prop.PropertyType == typeof(File))
                {
                    result[prop.Name] = new File();
                }
                if (prop.PropertyType == typeof(Directory))
                {
                    result[prop.Name] = new Directory();
                }
                if (prop.PropertyType == typeof(PropertyFileSelection) && prop.DefaultValue != null)
                {
                    // A file selection is rebuilt from the filter of its default rather than
                    // shared, and the loop skips the generic default step; this cast requires
                    // DefaultValue to be a PropertyFileSelection, and a null default is left unset.
                    result[prop.Name] = new PropertyFileSelection(((PropertyFileSelection)(prop.DefaultValue)).Filter);
                    continue;
                }
                if (prop.DefaultValue != null)
                {
                    result[prop.Name] = prop.DefaultValue;
                }
            }
        }


        /// <summary>
        /// DefineTypeInitializer creates the static constructor; its generator is returned so the
        /// caller can end it with Ret.
        /// </summary>
        private static ILGenerator CreateStaticConstructor(TypeBuilder tb)
        {
            ConstructorBuilder staticConstructorBuilder = tb.DefineTypeInitializer();
            return staticConstructorBuilder.GetILGenerator();
        }

        private static void CreateIndexer(TypeBuilder tb)
        {}

        /// <summary>
        /// Emits a private backing field, the property, a DisplayName attribute, descriptor-driven
        /// attributes, and public getter and setter. Example: a property named Port of type int?
        /// gives field _Port with methods get_Port and set_Port.
        /// </summary>
        private static void CreateProperty(TypeBuilder tb, PropertyDescriptor property, ILGenerator staticConstructorGenerator, ModuleBuilder moduleBuilder)
        {
            var fieldName = "_" + property.Name;
            FieldBuilder field = tb.DefineField(fieldName, property.PropertyType, FieldAttributes.Private);

            // No constant is stored in metadata; instance defaults are assigned afterwards by
            // ApplyDefaultValues.
            PropertyBuilder propertyBuilder = tb.DefineProperty(
                property.Name,
                PropertyAttributes.HasDefault,
                property.PropertyType,
                null);

            // Display Name
            Type[] displayNameConstructorParameters = new Type[] { typeof(string) };
            ConstructorInfo displayNameConstructorInfo =
                typeof(DisplayNameAttribute).GetConstructor(displayNameConstructorParameters);
            // Falls back to Name only when DisplayName is null; an empty string is kept as it is.
            string displayName = property.DisplayName == null ? property.Name : property.DisplayName;
            CustomAttributeBuilder displayNameAttributeBuilder =
                new CustomAttributeBuilder(displayNameConstructorInfo, new object[] { displayName });
            propertyBuilder.SetCustomAttribute(displayNameAttributeBuilder);

            AddPropertyAttributes(property, propertyBuilder, moduleBuilder, tb);

            // SpecialName marks the get_/set_ methods as accessors, which SetGetMethod and
            // SetSetMethod then bind to the property.
            const MethodAttributes methodAttributes = MethodAttributes.Public
                                                                 | MethodAttributes.SpecialName
                                                                 | MethodAttributes.HideBySig;
            MethodBuilder getter = tb.DefineMethod("get_" + property.Name,
                                                   methodAttributes,
                                                   property.PropertyType,
                                                   Type.EmptyTypes);
            ILGenerator getterIl = getter.GetILGenerator();
            // The getter loads this, reads the backing field and returns the value.
            getterIl.Emit(OpCodes.Ldarg_0);
            getterIl.Emit(OpCodes.Ldfld, field);
            getterIl.Emit(OpCodes.Ret);

            MethodBuilder setter = tb.DefineMethod("set_" + property.Name,
                                                   methodAttributes,
                                                   null,
                                                   new Type[] { property.PropertyType });
            ILGenerator setterIl = setter.GetILGenerator();
            // The setter stores the argument in the field first and then calls
            // RaisePropertyChanged with the property name, so handlers that read the property see
            // the new value. There is no equality check, so every assignment raises the
            // notification, even when the value is unchanged.
            setterIl.Emit(OpCodes.Ldarg_0);
            setterIl.Emit(OpCodes.Ldarg_1);
            setterIl.Emit(OpCodes.Stfld,field);
            setterIl.Emit(OpCodes.Ldarg_0);
            setterIl.Emit(OpCodes.Ldstr, property.Name);
            // Looked up as a non-public instance method on DynamicObject; the name argument is
            // pushed as a literal string.
            var methodInfo = typeof(DynamicObject).GetMethod("RaisePropertyChanged", BindingFlags.NonPublic | BindingFlags.Instance);
            setterIl.EmitCall(OpCodes.Callvirt, methodInfo, null);
            setterIl.Emit(OpCodes.Ret);

            propertyBuilder.SetGetMethod(getter);
            propertyBuilder.SetSetMethod(setter);
        }

        /// <summary>
        /// Attributes are added in a fixed order: editors, category, read-only, expandable,
        /// new-item types, suggestion editor, description, then the recorded ones. Several blocks
        /// can apply to the same property.
        /// </summary>
        private static void AddPropertyAttributes(PropertyDescriptor property, PropertyBuilder propertyBuilder, ModuleBuilder moduleBuilder, TypeBuilder parentTypeBuilder)
        {
            //Valid Values
            if (property.ValidValues != null && property.ValidValues.Any())
            {
                // A non-empty ValidValues list puts ValidValuesTypeEditor into both
                // EditorAttribute arguments.
                var editorType = typeof(EditorAttribute).GetConstructor(new[] { typeof(Type), typeof(Type) });
                var editorAttributeBuilder =
                   new CustomAttributeBuilder(editorType, new object[] { typeof(ValidValuesTypeEditor), typeof(ValidValuesTypeEditor) });
                propertyBuilder.SetCustomAttribute(editorAttributeBuilder);
            }

            //Category type
            if (!string.IsNullOrEmpty(property.Category))
            {
                ConstructorInfo categoryType = typeof(CategoryAttribute).GetConstructor(new[] { typeof(string) });
                var categoryTypeAttribute =
                   new CustomAttributeBuilder(categoryType, new object[] { property.Category });

                propertyBuilder.SetCustomAttribute(categoryTypeAttribute);
            }

            //If we are Read only properties

            if (property.IsReadonly)
            {
                // Only ReadOnly(true) is ever written; a property that is not read-only gets no
                // ReadOnlyAttribute.
                ConstructorInfo readonlyType = typeof(ReadOnlyAttribute).GetConstructor(new[] { typeof(bool) }); ;
                var readonlyTypeAttribute =
                   new CustomAttributeBuilder(readonlyType, new object[] { true });
                propertyBuilder.SetCustomAttribute(readonlyTypeAttribute);
            }

            // File, Directory and PropertyFileSelection are marked expandable so the grid shows
            // their own members as sub-rows. The type comparison is exact, so collections of these
            // types are not marked.
            if (property.PropertyType == typeof(File))
            {
                //expand file
                CustomAttributeBuilder fileExpandCustomAttributeBuilder = new CustomAttributeBuilder(typeof(ExpandableObjectAttribute).GetConstructor(new Type[0]), new object[0]);
                propertyBuilder.SetCustomAttribute(fileExpandCustomAttributeBuilder);
            }

            if (property.PropertyType == typeof(Directory))
            {
                CustomAttributeBuilder fileExpandCustomAttributeBuilder = new CustomAttributeBuilder(typeof(ExpandableObjectAttribute).GetConstructor(new Type[0]), new object[0]);
                propertyBuilder.SetCustomAttribute(fileExpandCustomAttributeBuilder);
            }

            if (property.PropertyType == typeof(PropertyFileSelection))
            {
                CustomAttributeBuilder fileExpandCustomAttributeBuilder = new CustomAttributeBuilder(typeof(ExpandableObjectAttribute).GetConstructor(new Type[0]), new object[0]);
                propertyBuilder.SetCustomAttribute(fileExpandCustomAttributeBuilder);
            }


            // True for ObservableCollection<SensorConfiguration>, which is what a
            // "sensorconfiguration" SDK property with IsCollectionProperty set maps to.
            if (typeof(IEnumerable<SensorConfiguration>).IsAssignableFrom(property.PropertyType))
            {
                // Every type in SensorConfiguration's assembly that is assignable to it is passed
                // to NewItemTypesAttribute. This includes SensorConfiguration itself, and abstract
                // subclasses are not filtered out.
                var sensorTypes = typeof(SensorConfiguration).Assembly.GetTypes().Where(x => typeof(SensorConfiguration).IsAssignableFrom(x)).ToList();
                var types = sensorTypes.Cast<Type>().ToArray();
                
                var newItemTypesAttribute = typeof (NewItemTypesAttribute).GetConstructor(new[] {typeof (Type[])});
                var newItemTypesAttributeBuilder = new CustomAttributeBuilder(newItemTypesAttribute, new object[] {types});
                propertyBuilder.SetCustomAttribute(newItemTypesAttributeBuilder);
            }


            // Applied after the valid-values editor, so a property with both valid values and a
            // suggestion callback carries two EditorAttribute entries.
            if (property.SuggestedValueCallback != null)
            {
                var editorType = typeof(EditorAttribute).GetConstructor(new[] { typeof(Type), typeof(Type) });
                var editorAttributeBuilder =
                   new CustomAttributeBuilder(editorType, new object[] { typeof(DynamicSuggestionsTypeEditor), typeof(DynamicSuggestionsTypeEditor) });
                propertyBuilder.SetCustomAttribute(editorAttributeBuilder);
            }


            //Description
            if (!string.IsNullOrEmpty(property.Description))
            {
                ConstructorInfo descriptionType = typeof(DescriptionAttribute).GetConstructor(new[] { typeof(string) });
                var descriptionTypeAttribute =
                   new CustomAttributeBuilder(descriptionType, new object[] { property.Description });

                propertyBuilder.SetCustomAttribute(descriptionTypeAttribute);
            }

            //attributes

            foreach (var attr in property.Attributes)
            {
                // Replays each recorded attribute with its own constructor and positional
                // arguments.
                var attributeBuilder = new CustomAttributeBuilder(attr.Constructor, attr.Arguments);
                propertyBuilder.SetCustomAttribute(attributeBuilder);
            }
        }

        private static MethodBuilder CreateRaisePropertyChanged(TypeBuilder typeBuilder)
        {
            MethodBuilder methodBuilder = typeBuilder.DefineMethod("RaisePropertyChanged",
                                                                    MethodAttributes.Family | MethodAttributes.Virtual,
                                                                    null, new[] { typeof(string) });
            var methodIL = methodBuilder.GetILGenerator();
            Label ifEnd = methodIL.DefineLabel();
            EventInfo eventInfo = typeof(DynamicObject).GetEvent("PropertyChanged");
            FieldInfo propChangedEventField = typeof(DynamicObject).GetField(eventInfo.Name, BindingFlags.NonPublic | BindingFlags.Instance);

            methodIL.Emit(
                OpCodes.Ldarg_0); // first we put 'this' on the stack, used when invoking our event with .Invoke
            methodIL.Emit(OpCodes.Ldfld, propChangedEventField); // push the contents of the field
            methodIL.Emit(OpCodes.Ldnull); // push a null-ref onto the stack
            methodIL.Emit(OpCodes.Ceq); // compare them for equality
            methodIL.Emit(OpCodes.Brtrue, ifEnd); // jump to ifEnd-label if the two was equal

            methodIL.Emit(OpCodes.Ldarg_0); // push 'this' onto the stack
            methodIL.Emit(OpCodes.Ldfld, propChangedEventField); // push the field onto the stack
            methodIL.Emit(OpCodes.Ldarg_0); // push 'this' onto the stack
            methodIL.Emit(OpCodes.Ldarg_1); // push the properyName (second argument of this method)
            methodIL.Emit(OpCodes.Newobj, typeof(PropertyChangedEventArgs).GetConstructor(new[] { typeof(string) })); // create a new instance of the PropertyChangedEventArgs class
            methodIL.EmitCall(OpCodes.Callvirt, typeof(PropertyChangedEventHandler).GetMethod("Invoke"), null); // and finally, call our event
            methodIL.MarkLabel(ifEnd); // we jump here when the event-handler-field was null, OR after we called the event with Invoke. It's a label used to jump to
            methodIL.Emit(OpCodes.Ret);
            return methodBuilder;
        }

        private static FieldBuilder CreatePropertyChangedEvent(TypeBuilder typeBuilder)
        {
            FieldBuilder propChangedEventField = typeBuilder.DefineField("PropertyChanged", typeof(PropertyChangedEventHandler), FieldAttributes.Private);

            EventBuilder propChangedEvent = typeBuilder.DefineEvent("PropertyChanged", EventAttributes.None, typeof(PropertyChangedEventHandler));
            propChangedEvent.SetAddOnMethod(CreateAddRemoveMethod(typeBuilder, propChangedEventField, true));
            propChangedEvent.SetRemoveOnMethod(CreateAddRemoveMethod(typeBuilder, propChangedEventField, false));

            return propChangedEventField;
        }

        private static MethodBuilder CreateAddRemoveMethod(TypeBuilder typeBuilder, FieldBuilder eventField, bool isAdd)
        {
            string methodName = "remove_";
            string combineOrRemove = "Remove";
            if (isAdd)
            {
                methodName = "add_";
                combineOrRemove = "Combine";
            }

            MethodBuilder methodBuilder = typeBuilder.DefineMethod(methodName + "PropertyChanged",
                                                                   MethodAttributes.Family | MethodAttributes.Final | MethodAttributes.Virtual | MethodAttributes.Public | MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.SpecialName,
                                                                   null, new[] { typeof(PropertyChangedEventHandler) });

            MethodImplAttributes implFlags = MethodImplAttributes.Synchronized;
            methodBuilder.SetImplementationFlags(implFlags);

            ILGenerator methodIL = methodBuilder.GetILGenerator();
            methodIL.Emit(OpCodes.Ldarg_0);
            methodIL.Emit(OpCodes.Ldarg_0);
            methodIL.Emit(OpCodes.Ldfld, eventField);
            methodIL.Emit(OpCodes.Ldarg_1);
            methodIL.EmitCall(OpCodes.Call, typeof(Delegate).GetMethod(combineOrRemove, new[] { typeof(Delegate), typeof(Delegate) }), null);
            methodIL.Emit(OpCodes.Castclass, typeof(PropertyChangedEventHandler));
            methodIL.Emit(OpCodes.Stfld, eventField);
            methodIL.Emit(OpCodes.Ret);

            MethodInfo originalProperty = typeof(INotifyPropertyChanged).GetMethod(methodName + "PropertyChanged");
            typeBuilder.DefineMethodOverride(methodBuilder, originalProperty);

            return methodBuilder;
        }

        /// <summary>
        /// Builds a replacement object instead of changing the type of other. ToList copies only
        /// the sequence; the descriptors are the same objects, so IsReadonly also changes on the
        /// descriptors other holds. Names with no matching property are ignored, and matching uses
        /// ordinary case-sensitive string equality.
        /// </summary>
        public static IDynamicObject MakePropertiesReadOnly(IDynamicObject other, params string[] readOnlyProperties)
        {
           var properties = other.PropertyDescriptors.ToList();
            foreach (var prop in properties)
            {
                if (readOnlyProperties.Contains(prop.Name))
                {
                    prop.IsReadonly = true;
                }
            }

            // The new type reuses the short runtime type name of other; the fresh assembly from
            // CreateInstance keeps it from clashing.
            var result = CreateInstance(other.GetType().Name, properties);

            // Values are copied after CreateInstance has applied defaults, so the current values
            // of other replace them.
            foreach (var kvp in other)
            {
                result[kvp.Key] = kvp.Value;
            }

            // Runs only when both objects are DynamicObject instances, and only after the values
            // have been copied.
            if (result is DynamicObject && other is DynamicObject)
            {
                ((DynamicObject)result).CopyPropertyChangedHandlerFrom((DynamicObject)other);
            }
            return result;
        }
    }
}
