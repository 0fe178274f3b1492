/*
 * Declares an IoC container. Type mappings and singletons can be registered or overridden,
 * instances resolved by generic or runtime type, and dependencies injected into existing objects.
 * IsMappingDefined checks whether a mapping exists.
 */
using System;

namespace FenbeVex.IoC
{
    public interface IContainer
    {
        bool CheckForMapping { set; }

        void Register<T, I>() where I : new();
        void RegisterSingelton<T, I>(bool createImmediately=true) where T : class where I : T, new();
        void OverrideSingleton<T, I>() where I : new();
        void RegisterSingelton<T>(T o) where T : class;
        void OverrideSingleton<T>(T o) where T : class;
        void RegisterSingelton<T>() where T : new();

        /// <summary>
        /// Both Resolve overloads take an optional untyped go argument, which defaults to null.
        /// </summary>
        T Resolve<T>(object go = null);
        object Resolve(Type type, object go = null);

        void Inject(object obj, object gameObject = null);
        
        bool IsMappingDefined<T>();
    }
}
