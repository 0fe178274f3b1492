/*
 * Holds the one global container that IoC1.SetContainer installs and routes resolve and inject
 * calls to it. Until a container is set, Resolve returns the type's default, TryToResolve reports
 * false for reference types, IsMappingDefined returns false, and Inject and InjectMono do nothing.
 * The extension forms on Injectable ignore the object they are called on and only pass go through.
 */
using UnityEngine;

namespace FenbeVex.IoC
{
    /// <summary>
    /// Holds the global container and gives Injectable objects access to it.
    /// </summary>
    public static class InjectableExtensions
    {
        private static IContainer container;

        /// <summary>
        /// Internal, so only code in this assembly, such as IoC1.SetContainer, can replace the
        /// global container.
        /// </summary>
        internal static void SetContainer(IContainer value)
        {
            container = value;
        }

        public static IContainer GetContainer()
        {
            return container;
        }

        public static T Resolve<T>()
        {
            return container == null ? default(T) : container.Resolve<T>();
        }

        /// <summary>
        /// The Injectable receiver is not used; go is passed to the container's Resolve.
        /// </summary>
        public static T Resolve<T>(this Injectable obj, object go = null)
        {
            return container == null ? default(T) : container.Resolve<T>(go);
        }

        public static bool TryToResolve<T>(out T result)
        {
            result = Resolve<T>();
            // True only when something non-null was resolved.
            return result != null;
        }

        public static bool TryToResolve<T>(this Injectable obj, out T result)
        {
            return TryToResolve(out result);
        }

        public static bool IsMappingDefined<T>(this Injectable obj)
        {
            return container != null && container.IsMappingDefined<T>();
        }

        /// <summary>
        /// Fills the [Inject] members of obj; go may name the container to use.
        /// </summary>
        public static T Inject<T>(this T obj, object go = null) where T : Injectable
        {
            // If go is itself a container, it is used instead of the global one; go is still
            // passed along to the Inject call.
            IContainer target = go as IContainer ?? container;
            if (target != null)
            {
                target.Inject(obj, go);
            }
            return obj;
        }

        public static void InjectMono(this MonoBehaviour mono, object go = null)
        {
            // Always uses the global container, even when go is a container.
            if (container != null)
            {
                container.Inject(mono, go);
            }
        }
    }
}
