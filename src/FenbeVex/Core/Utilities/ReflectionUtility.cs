/*
 * Reflection helpers that scan an assembly's types, gather non-public fields up an inheritance
 * chain and build an instance of every concrete class fitting a type; CheckCircularDependency uses
 * GetAllFields to inspect what a field's type holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FenbeVex.Core.Utilities
{
    public static class ReflectionUtility
    {
      public static IList<Type> GetAllTypes (Assembly assembly = null)
      {
          // With no assembly given, the assembly holding ReflectionUtility is scanned.
          Assembly a = assembly ?? typeof(ReflectionUtility).Assembly;
          return a.GetTypes();
      }

      public static IEnumerable<FieldInfo> GetAllFields(Type type)
      {
          if (type == null)
          {
              // Reaching null past the top of the chain ends the recursion.
              return Enumerable.Empty<FieldInfo>();
          }

          // Only non-public instance fields are taken at each level; public fields are left out.
          BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
          return type.GetFields(flags).Concat(GetAllFields(type.BaseType));
      }

      public static IList<T> InstantiateAll<T>(Assembly assembly = null) where T : class
      {
          var types = new List<T>();
          Type tType = typeof (T);
            
          foreach (var type in GetAllTypes(assembly))
          {
              // Only concrete classes assignable to T are built, and each needs a parameterless
              // constructor for Activator.
              if (!type.IsClass || type.IsAbstract || !tType.IsAssignableFrom(type))
              {
                  continue;
              }
              var instance = Activator.CreateInstance(type) as T;
              types.Add(instance);
          }

          return types;
      }

      /// <summary>
      /// Throws when a field of f's type can hold a type instance, or when that field's type has
      /// type as its direct base; otherwise returns false.
      /// </summary>
      public static bool CheckCircularDependency(Type type, FieldInfo f)
      {
          var allChildrenFields = GetAllFields(f.FieldType).ToList();
          foreach (FieldInfo field in allChildrenFields)
          {
              if (field.FieldType.IsAssignableFrom(type))
              {
                  string errorText = string.Format("circular dependencies between {0} and {1} found", type, f.FieldType);
                  throw new CircularDependencyException(errorText);
              }
              if (field.FieldType == type || field.FieldType.BaseType == type)
              {
                  string errorText = string.Format("circular dependencies are not SOLID! {0} depends on {1}", type, f.FieldType);
                  throw new Exception(errorText);
              }
          }
          return false;
      }
    }
    
    public class CircularDependencyException : Exception
    {
        public CircularDependencyException(string message)
            :base(message)
        {
            
        }
    }
}
