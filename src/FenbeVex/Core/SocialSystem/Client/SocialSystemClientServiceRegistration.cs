/*
 * Registers nothing: RegisterServices leaves the container unchanged, so this registration adds no
 * client bindings.
 */
namespace FenbeVex.Core.SocialSystem.Client
{
    using IoC;
    using GameLifecycle;

    public class SocialSystemClientServiceRegistration : IServiceRegistration
    {
        public void RegisterServices(IContainer container)
        {
        }
    }
}
