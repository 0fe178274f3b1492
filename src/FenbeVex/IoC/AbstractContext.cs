using UnityEngine;

namespace FenbeVex.IoC
{
    /// <summary>
    /// The composition root: when the scene starts it, makes a container, makes it global and
    /// lets the subclass register the game's services.
    /// </summary>
    public abstract class AbstractContext : MonoBehaviour
    {
        public abstract void Configure(IContainer container);

        private void Awake()
        {
            IoC1 ioc = new IoC1();
            ioc.SetContainer();
            Configure(ioc);
        }
    }
}
