namespace FenbeVex.Game.CareerSystem.Actions
{
    public partial class CareerPinsAction
    {
        /// <summary>
        /// Shows the job's pins with its progress bar; finishing them completes the quest with
        /// success. Entering the location again shows them again through the same mediator.
        /// </summary>
        private void ShowPins()
        {
            if (careerPinsMediator == null)
            {
                careerPinsMediator = new CareerPinsMediator();
                container.Inject(careerPinsMediator);
                careerPinsMediator.OnFinish += () => completeDelegate.Commit(true);
            }

            careerPinsMediator.Show(careerModel.GetPinConfigs(Config.CareerType).Configs, Config, GetQuestTimeLeft);
        }
    }
}
