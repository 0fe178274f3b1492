/*
 * Builds milestone view data for a character and shows it in the start date gate info popup. The
 * action ends when the popup finishes hiding.
 */
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.UI;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class ShowRomanceStartDateGateInfoPopupAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private PopUpManager popUpManager;
        [Inject]
        private IContainer container;

        protected override string info => "Show start date gate info popup for " + character;

        protected override void OnExecute()
        {
            var helper = new RomanceCharacterMilestoneViewDataHelper();
            // The helper is created with new, so it is injected through the container before Get
            // reads its dependencies.
            container.Inject(helper);
            var viewData = helper.Get(character.value.id);
            
            var view = popUpManager.Show<IRomanceStartDateGateInfoPopup>();
            view.SetData(viewData);
            view.OnHideComplete += x => { EndAction(); };
        }
    }
}
