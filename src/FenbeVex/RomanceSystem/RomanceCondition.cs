/*
 * Base for every condition here. It supplies the injected romance model as a protected field, and
 * its Category attribute groups these tasks in the editor.
 */
using NodeCanvas.Framework;
using FenbeVex.IoC;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    [Category("FenbeVex/RomanceSystem")]
    public class RomanceCondition : ConditionTask
    {
        [Inject]
        protected IRomanceModel model;
    }
}
