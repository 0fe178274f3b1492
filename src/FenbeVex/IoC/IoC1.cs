/*
 * A dependency container that maps each type to either a singleton or a factory. A singleton comes
 * from a given instance, from creation at registration, or from lazy creation on first Resolve. A
 * factory makes and fully injects a new object on every Resolve. Each Resolve of a singleton fills
 * any of its [Inject] members that are still null, so a singleton resolved before its dependencies
 * were registered picks them up later. A guard set of objects being filled lets two singletons
 * that need each other resolve without endless recursion. The reflected list of injectable members
 * is cached per type in a static table shared by every IoC1.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace FenbeVex.IoC
{
    /// <summary>
    /// The container: a type maps to a singleton (made once, at registration or on first Resolve)
    /// or to a factory that makes a new injected object per Resolve. A singleton's [Inject]
    /// members still empty are filled on each Resolve, so one resolved before its dependencies
    /// were registered gets them later. A later registration replaces an earlier one; an unmapped
    /// type resolves to null.
    /// </summary>
    public class IoC1 : IContainer
    {
        private class Mapping
        {
            /// <summary>
            /// Null for mappings built from a ready instance; otherwise makes a new object.
            /// </summary>
            public Func<object> create;
            public bool singleton;
            public object instance;
        }

        private readonly Dictionary<Type, Mapping> mappings = new Dictionary<Type, Mapping>();
        /// <summary>
        /// Static and shared across containers, hence the locks in GetInjectMembers.
        /// </summary>
        private static readonly Dictionary<Type, MemberInfo[]> injectMembers = new Dictionary<Type, MemberInfo[]>();
        /// <summary>
        /// Compared by reference, so distinct objects that override Equals are still tracked
        /// separately.
        /// </summary>
        private readonly HashSet<object> injecting = new HashSet<object>(ReferenceEqualityComparer.Instance);
        /// <summary>
        /// Only turns on a warning for unmapped types; Resolve returns null either way.
        /// </summary>
        private bool checkForMapping;

        public IoC1()
        {
            // Registers itself so [Inject] members of type IContainer receive this container;
            // Resolve never fills a container's own members.
            RegisterSingelton<IContainer>(this);
        }

        public bool CheckForMapping
        {
            set { checkForMapping = value; }
        }

        /// <summary>
        /// Makes this the container that Injectable objects reach.
        /// </summary>
        public void SetContainer()
        {
            InjectableExtensions.SetContainer(this);
        }

        public void Register<T, I>() where I : new()
        {
            mappings[typeof(T)] = new Mapping { create = () => new I() };
        }

        public void RegisterSingelton<T, I>(bool createImmediately = true) where T : class where I : T, new()
        {
            Mapping mapping = new Mapping { create = () => new I(), singleton = true };
            if (createImmediately)
            {
                // When created now, the create delegate stays unused unless the instance is ever
                // null.
                mapping.instance = new I();
            }
            mappings[typeof(T)] = mapping;
        }

        public void OverrideSingleton<T, I>() where I : new()
        {
            mappings[typeof(T)] = new Mapping { create = () => new I(), singleton = true };
        }

        public void RegisterSingelton<T>(T o) where T : class
        {
            mappings[typeof(T)] = new Mapping { instance = o, singleton = true };
        }

        public void OverrideSingleton<T>(T o) where T : class
        {
            // Same as registering the instance; the dictionary assignment replaces any earlier
            // mapping for T.
            RegisterSingelton(o);
        }

        public void RegisterSingelton<T>() where T : new()
        {
            // The type maps to itself and is created on first Resolve.
            mappings[typeof(T)] = new Mapping { create = () => new T(), singleton = true };
        }

        public T Resolve<T>(object go = null)
        {
            object o = Resolve(typeof(T), go);
            // Returns default when the stored object is not a T, for example null or a mismatched
            // registration.
            return o is T ? (T)o : default(T);
        }

        public object Resolve(Type type, object go = null)
        {
            Mapping mapping;
            if (!mappings.TryGetValue(type, out mapping))
            {
                if (checkForMapping)
                {
                    Debug.LogWarning("IoC1: no mapping for " + type);
                }
                return null;
            }
            // Factory mappings create a new object on each call and fill all its [Inject] members,
            // not just the empty ones.
            if (!mapping.singleton)
            {
                object created = mapping.create();
                Inject(created, go);
                return created;
            }
            // An instance mapping registered with null has no create delegate, so it keeps
            // resolving to null.
            if (mapping.instance == null && mapping.create != null)
            {
                mapping.instance = mapping.create();
            }
            if (mapping.instance != null && !(mapping.instance is IContainer))
            {
                // Only null members are filled, so values set earlier, by hand or by a previous
                // Resolve, are kept.
                Fill(mapping.instance, go, true);
            }
            return mapping.instance;
        }

        public void Inject(object obj, object gameObject = null)
        {
            Fill(obj, gameObject, false);
        }

        /// <summary>
        /// Sets the [Inject] members that resolve (only the empty ones when onlyEmpty); an object
        /// already being filled is skipped, so objects that need each other both resolve.
        /// </summary>
        private void Fill(object obj, object gameObject, bool onlyEmpty)
        {
            // Add fails when obj is already being filled higher up the call stack. For example,
            // singleton A needs B and B needs A: filling A resolves B, and filling B resolves A,
            // which returns A without refilling it. So B gets A, then A gets B.
            if (obj == null || !injecting.Add(obj))
            {
                return;
            }
            try
            {
                foreach (MemberInfo member in GetInjectMembers(obj.GetType()))
                {
                    FieldInfo field = member as FieldInfo;
                    PropertyInfo property = member as PropertyInfo;
                    // Reads the current value only for onlyEmpty; a value-typed member boxes to
                    // non-null and is therefore never treated as empty.
                    if (onlyEmpty && (field != null ? field.GetValue(obj) : property.GetValue(obj, null)) != null)
                    {
                        continue;
                    }
                    object value = Resolve(field != null ? field.FieldType : property.PropertyType, gameObject);
                    // Members whose type cannot be resolved are left as they are.
                    if (value == null)
                    {
                        continue;
                    }
                    if (field != null)
                    {
                        field.SetValue(obj, value);
                    }
                    else
                    {
                        property.SetValue(obj, value, null);
                    }
                }
            }
            finally
            {
                // In finally so that an exception from a nested Resolve still lets this object be
                // filled again later.
                injecting.Remove(obj);
            }
        }

        public bool IsMappingDefined<T>()
        {
            // True for any registered type, even a singleton whose instance is null.
            return mappings.ContainsKey(typeof(T));
        }

        private static MemberInfo[] GetInjectMembers(Type type)
        {
            MemberInfo[] members;
            // The lookup and the store take the lock separately, so two threads may both build the
            // list for a type; both build the same list, and the later store wins.
            lock (injectMembers)
            {
                if (injectMembers.TryGetValue(type, out members))
                {
                    return members;
                }
            }
            List<MemberInfo> list = new List<MemberInfo>();
            // DeclaredOnly with the walk up BaseType collects private [Inject] fields of base
            // classes, which GetFields on the derived type alone would not return.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (field.IsDefined(typeof(InjectAttribute), true))
                    {
                        list.Add(field);
                    }
                }
                foreach (PropertyInfo property in t.GetProperties(flags))
                {
                    // Properties need a getter as well as a setter, because Fill reads them to
                    // test for emptiness.
                    if (property.CanWrite && property.CanRead && property.IsDefined(typeof(InjectAttribute), true))
                    {
                        list.Add(property);
                    }
                }
            }
            members = list.ToArray();
            lock (injectMembers)
            {
                injectMembers[type] = members;
            }
            return members;
        }
    }
}
