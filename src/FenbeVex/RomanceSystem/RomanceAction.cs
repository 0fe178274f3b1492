using NodeCanvas.Framework;
using FenbeVex.IoC;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Custom action tasks for Romance system.
    /// </summary>
    [Category("FenbeVex/RomanceSystem")]
    public class RomanceAction : ActionTask
    {
        /// <summary>
        /// Shared romance model injected for every romance action.
        /// </summary>
        [Inject]
        protected IRomanceModel model;
    }
}
