/*
 * Binds three character task interfaces to their concrete task classes in the IoC container, so
 * resolving each interface later yields the matching task type.
 */
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;

namespace FenbeVex.Game.Characters
{
    public class CharactersServiceRegistration : IServiceRegistration
    {
        public void RegisterServices(IContainer container)
        {
            container.Register<IInstantiateCharacterTask, InstantiateCharacterTask>();
            container.Register<IMoveCharacterTask, MoveCharacterTask>();
            container.Register<IHideAllCharactersExceptTask, HideAllCharactersExceptTask>();
        }
    }
}
