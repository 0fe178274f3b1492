/*
 * Condition that turns true at the moment clothes change. OnInit subscribes to SetClothesEvent and
 * OnCheck always reports false. Each event then pushes a true result through YieldReturn, so the
 * condition succeeds only when clothes are set.
 */
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    [Category("FenbeVex/RomanceSystem/Pre-date")]
    public class IfClothesChanged : ConditionTask
    {
        [FenbeVex.IoC.Inject]
        private IEventManager eventManager = default;

        protected override string OnInit()
        {
            this.eventManager.AddListener<SetClothesEvent>(this.OnClothesChangeHandler);

            return null;
        }

        protected override bool OnCheck()
        {
            return false;
        }

        private void OnClothesChangeHandler(SetClothesEvent e)
        {
            YieldReturn(true);
        }
    }
}
