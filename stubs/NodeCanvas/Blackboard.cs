// Stand-in for NodeCanvas's blackboard (named variables) and BBParameter (a task parameter bound to a variable by name, or holding its own value).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public class Variable
    {
        public string name;
        public object value;
    }

    public interface IBlackboard
    {
        Dictionary<string, Variable> variables { get; }
        Variable GetVariable(string name);
        T GetValue<T>(string name);
        Variable SetValue(string name, object value);
    }

    public class Blackboard : MonoBehaviour, IBlackboard
    {
        readonly Dictionary<string, Variable> vars = new Dictionary<string, Variable>();

        public Dictionary<string, Variable> variables { get { return vars; } }

        public Variable GetVariable(string name)
        {
            Variable v;
            return name != null && vars.TryGetValue(name, out v) ? v : null;
        }

        public T GetValue<T>(string name)
        {
            var v = GetVariable(name);
            return v == null ? default(T) : (T)BBParameter.Convert(v.value, typeof(T));
        }

        public Variable SetValue(string name, object value)
        {
            var v = GetVariable(name);
            if (v == null)
            {
                vars[name] = v = new Variable { name = name };
            }
            v.value = value;
            return v;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class BlackboardOnlyAttribute : Attribute
    {
    }

    public abstract class BBParameter
    {
        // The blackboard variable's name; with useBlackboard and no name the parameter is "none".
        public string name;
        public bool useBlackboard = true;
        [NonSerialized] public IBlackboard bb;

        public bool isNone { get { return useBlackboard && string.IsNullOrEmpty(name); } }
        public bool isNull { get { return objectValue == null; } }
        public abstract Type varType { get; }
        public abstract object objectValue { get; set; }

        protected bool bound { get { return useBlackboard && !string.IsNullOrEmpty(name) && bb != null; } }

        public override string ToString()
        {
            if (isNone)
            {
                return "<b>NONE</b>";
            }
            if (useBlackboard)
            {
                return "<b>$" + name + "</b>";
            }
            var v = objectValue;
            return v == null ? "<b>NULL</b>" : "<b>" + v + "</b>";
        }

        // The BBParameter fields of a task or node, made where still null.
        public static BBParameter[] GetObjectBBParameters(object target)
        {
            var list = new List<BBParameter>();
            foreach (var f in ParameterFields(target.GetType()))
            {
                var p = (BBParameter)f.GetValue(target);
                if (p == null)
                {
                    p = (BBParameter)Activator.CreateInstance(f.FieldType);
                    f.SetValue(target, p);
                }
                list.Add(p);
            }
            return list.ToArray();
        }

        internal static IEnumerable<FieldInfo> ParameterFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(BBParameter).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                    {
                        yield return f;
                    }
                }
            }
        }

        // A value as the asked type: the same object, a number changed to another number, or a data text read into it
        // (an engine asset from its path, an enum from its name, anything else as JSON); a GameObject read as one of its
        // components, as NodeCanvas converts it.
        public static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value == null && type.IsValueType ? Activator.CreateInstance(type) : value;
            }
            if (value is GameObject && typeof(Component).IsAssignableFrom(type))
            {
                return ((GameObject)value).GetComponent(type);
            }
            var text = value as string;
            if (text != null)
            {
                if (typeof(UnityEngine.Object).IsAssignableFrom(type))
                {
                    return Resources.Load(text, type);
                }
                if (type.IsEnum)
                {
                    return Enum.Parse(type, text);
                }
                return JToken.Parse(text).ToObject(type);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum)
            {
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            return JToken.FromObject(value).ToObject(type);
        }
    }

    public class BBParameter<T> : BBParameter
    {
        T _value;

        public BBParameter() { }

        public BBParameter(T value)
        {
            _value = value;
            useBlackboard = false;
        }

        public T value
        {
            get { return bound ? bb.GetValue<T>(name) : _value; }
            set
            {
                if (bound)
                {
                    bb.SetValue(name, value);
                }
                else
                {
                    _value = value;
                }
            }
        }

        public override Type varType { get { return typeof(T); } }
        public override object objectValue { get { return value; } set { this.value = (T)Convert(value, typeof(T)); } }
    }
}
