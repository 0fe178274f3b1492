/*
 * Declares a step that registers services into a given IoC container.
 */
using FenbeVex.IoC;

namespace FenbeVex.GameLifecycle
{
    public interface IServiceRegistration
    {
        void RegisterServices(IContainer container);
    }
}
