/*
 * Fashion variant of the career model, supplying its type, its pins data path and its tutorial.
 */
namespace FenbeVex.Game.CareerSystem
{
    public class FashionCareerModel : AbstractCareerTypeModel
    {
        public override CareerType Type
        {
            get { return CareerType.Fashion; }
        }

        public override string PinsConfigPath
        {
            get { return "Data/CareerData/JsonConfigs/Pins_fashion"; }
        }

        /// <summary>
        /// Only regular jobs get a tutorial, and only while the tagged tutorial is not complete; in
        /// every other case the shared Empty model is returned.
        /// </summary>
        protected override ICareerTutorialModel BuildTutorialModel(CareerJobType jobType)
        {
            if (jobType != CareerJobType.Regular)
            {
                return CareerTutorialModel.Empty;
            }

            var tutorialModel = new CareerTutorialModel("QuestUIItemClicked_StartFashionCareerJob_Tag");
            return tutorialModel.Complete ? CareerTutorialModel.Empty : tutorialModel;
        }
    }
}
