using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using Object = System.Object;

namespace FenbeVex.Utilities
{
    /// <summary>
    /// Four ways to copy an object: JSON round trip, emitted field copy, recursive property copy
    /// and recursive field copy.
    /// </summary>
    public static class CloneExtension
    {
        /// <summary>
        /// Emitted copy methods, keyed by the static type T and the runtime type copied. Each value
        /// is a Func&lt;T, T&gt;, built on the first call for that pair and reused afterwards.
        /// </summary>
        private static Dictionary<Tuple<Type, Type>, Delegate> _cachedIL = new Dictionary<Tuple<Type, Type>, Delegate>();

        /// <summary>
        /// Deep copy by a Newtonsoft.Json round trip. Only members the serializer writes come back,
        /// and T needs a constructor the deserializer can use.
        /// </summary>
        public static T CloneJson<T>(this T source)
        {
            // ReferenceEquals ignores any == overload on T. A null source gives default(T).
            if (ReferenceEquals(source, null))
            {
                return default(T);
            }

            // initialize inner objects individually
            // for example in default constructor some list property initialized with some values,
            // but in 'source' these items are cleaned -
            // without ObjectCreationHandling.Replace default constructor values will be added to result
            var deserializeSettings = new JsonSerializerSettings
                {ObjectCreationHandling = ObjectCreationHandling.Replace};

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), deserializeSettings);
        }

        /// <summary>
        /// Shallow copy of every instance field, public or not. Reference fields end up shared by
        /// the source and the copy. The method is emitted from the runtime type of the object passed
        /// and cached under T and that type, so later calls for the same pair reuse it.
        /// </summary>
        public static T CloneReflection<T>(this T myObject)
        {
            Delegate myExec = null;
            var key = Tuple.Create(typeof(T), myObject.GetType());
            if (!_cachedIL.TryGetValue(key, out myExec))
            {
                // Create ILGenerator
                DynamicMethod dymMethod = new DynamicMethod("DoClone", typeof(T), new Type[] {typeof(T)}, true);
                // The runtime type needs a public parameterless constructor.
                ConstructorInfo cInfo = myObject.GetType().GetConstructor(new Type[] { });

                ILGenerator generator = dymMethod.GetILGenerator();

                // This is local 0, which Stloc_0 and Ldloc_0 below refer to; it holds the new
                // object.
                LocalBuilder lbf = generator.DeclareLocal(typeof(T));

                generator.Emit(OpCodes.Newobj, cInfo);
                generator.Emit(OpCodes.Stloc_0);

                foreach (FieldInfo field in myObject.GetType()
                    .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Load the new object on the eval stack... (currently 1 item on eval stack)
                    generator.Emit(OpCodes.Ldloc_0);
                    // Load initial object (parameter)          (currently 2 items on eval stack)
                    generator.Emit(OpCodes.Ldarg_0);
                    // Replace value by field value             (still currently 2 items on eval stack)
                    generator.Emit(OpCodes.Ldfld, field);
                    // Store the value of the top on the eval stack into the object underneath that value on the value stack.
                    //  (0 items on eval stack)
                    generator.Emit(OpCodes.Stfld, field);
                }

                // Load new constructed obj on eval stack -> 1 item on stack
                generator.Emit(OpCodes.Ldloc_0);
                // Return constructed object.   --> 0 items on stack
                generator.Emit(OpCodes.Ret);

                myExec = dymMethod.CreateDelegate(typeof(Func<T, T>));
                _cachedIL.Add(key, myExec);
            }

            return ((Func<T, T>) myExec)(myObject);
        }

        /// <summary>
        /// Recursive deep copy over public properties. Value types, enums and strings are assigned
        /// directly. Other non-null values are cloned by calling this method again. Every nested
        /// type needs a public parameterless constructor. The object graph must not contain cycles,
        /// because each reference is followed again.
        /// </summary>
        public static T CloneObject<T>(this T objSource)
        {
            //Get the type of source object and create a new instance of that type
            Type typeSource = objSource.GetType();
            // Uses the runtime type, so a derived object passed as a base T is still copied as the
            // derived type.
            Object objTarget = Activator.CreateInstance(typeSource);

            //Get all the properties of source object type
            PropertyInfo[] propertyInfo = typeSource.GetProperties();

            //Assign all source property to taget object 's properties
            foreach (PropertyInfo property in propertyInfo)
            {
                //Check whether property can be written to
                if (property.CanWrite)
                {
                    //check whether property type is value type, enum or string type
                    if (property.PropertyType.IsValueType || property.PropertyType.IsEnum ||
                        property.PropertyType.Equals(typeof(String)))
                        property.SetValue(objTarget, property.GetValue(objSource, null), null);
                    //else property type is object/complex types, so need to recursively call this method until the end of the tree is reached
                    else
                    {
                        Object objPropertyValue = property.GetValue(objSource, null);
                        if (objPropertyValue == null)
                        {
                            property.SetValue(objTarget, null, null);
                        }
                        else
                        {
                            // The recursive call sees the value's runtime type, because
                            // CloneObject calls GetType on its argument.
                            property.SetValue(objTarget, objPropertyValue.CloneObject(), null);
                        }
                    }
                }
            }

            return (T) objTarget;
        }

        public static void CopyObject<T, I>(this T fromObject, I toObject)
        {
            //Get the type of source object and destination object
            Type typeFrom = fromObject.GetType();
            Type typeTo = toObject.GetType();

            Object objTarget = toObject;

            //Get all the properties of source object type
            PropertyInfo[] propertyFromInfo = typeFrom.GetProperties();
            PropertyInfo[] propertyToInfo = typeTo.GetProperties();

            //Assign all source property to taget object 's properties
            foreach (PropertyInfo property in propertyFromInfo)
            {
                //Check whether property can be written to
                if (property.CanWrite)
                {
                    // Properties are matched by name only.
                    var targetProp = propertyToInfo.Find(x => x.Name == property.Name);
                    if (targetProp != null)
                    {
                        //check whether property type is value type, enum or string type
                        if (targetProp.PropertyType.IsValueType || targetProp.PropertyType.IsEnum ||
                            targetProp.PropertyType.Equals(typeof(String)))
                            targetProp.SetValue(objTarget, property.GetValue(fromObject, null), null);
                        //else property type is object/complex types, so need to recursively call this method until the end of the tree is reached
                        else
                        {
                            Object objPropertyValue = property.GetValue(fromObject, null);
                            if (objPropertyValue == null)
                            {
                                targetProp.SetValue(objTarget, null, null);
                            }
                            else
                            {
                                targetProp.SetValue(objTarget, objPropertyValue.CloneObject(), null);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Recursive deep copy over all instance fields, public and not. A null root throws here;
        /// null values deeper in the graph stay null.
        /// </summary>
        public static T DeepCopy<T>(this T obj)
        {
            if (obj == null)
                throw new ArgumentNullException("Object cannot be null");

            return (T) Process(obj);
        }

        static object Process(object obj)
        {
            if (obj == null)
                return null;
            
            Type type = obj.GetType();

            // Value types and strings are returned as they are. Reference fields inside a struct
            // are therefore shared, not copied.
            if (type.IsValueType || type == typeof(string))
            {
                return obj;
            }
            else if (type.IsArray)
            {
                // The element type is taken from the array type itself.
                Type elementType = type.GetElementType();
                var array = obj as Array;
                Array copied = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copied.SetValue(Process(array.GetValue(i)), i);
                }

                return Convert.ChangeType(copied, obj.GetType());
            }
            else if (type.IsClass)
            {
                object targetObj = null;
                // A failure while creating or copying is logged, not thrown. The caller then gets
                // null or a partly filled object.
                try
                {
                    targetObj = Activator.CreateInstance(type);
                    FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic
                                                                              | BindingFlags.Public);
                    foreach (FieldInfo field in fields)
                    {
                        object fieldValue = field.GetValue(obj);
                        // Null fields are skipped, so the new object keeps whatever its
                        // constructor set there.
                        if (fieldValue == null)
                        {
                            continue;
                        }

                        field.SetValue(targetObj, Process(fieldValue));
                    }
                }
                catch (Exception connectException)
                {
                    Debug.LogException(connectException);
                }

                return targetObj;
            }
            else
                throw new ArgumentException("Unknown type");
        }
    }
}
