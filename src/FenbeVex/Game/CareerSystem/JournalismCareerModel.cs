namespace FenbeVex.Game.CareerSystem
{
    public class JournalismCareerModel : AbstractCareerTypeModel
    {
        public JournalismCareerModel() {}

        public override CareerType Type { get { return CareerType.Journalism;} }
        public override string PinsConfigPath { get { return "Data/CareerData/JsonConfigs/Pins_journalism"; } }

        /// <summary>
        /// Only regular jobs get a real tutorial, and only while that tutorial is not yet
        /// complete; every other case gets the Empty model.
        /// </summary>
        protected override ICareerTutorialModel BuildTutorialModel(CareerJobType jobType)
        {
            if (jobType != CareerJobType.Regular)
            {
                return CareerTutorialModel.Empty;
            }

            var tutorialModel = new CareerTutorialModel("QuestUIItemClicked_StartJournalismCareerJob_Tag");

            if (tutorialModel.Complete)
            {
                return CareerTutorialModel.Empty;
            }

            return tutorialModel;
        }
    }
}
