/*
 * Defines the photography career type and its pins config path, inheriting everything else from
 * the base model.
 */
namespace FenbeVex.Game.CareerSystem
{
    public class PhotographyCareerModel : AbstractCareerTypeModel
    {
        public PhotographyCareerModel() {}

        public override CareerType Type { get { return CareerType.Photography; } }
        public override string PinsConfigPath { get { return "Data/CareerData/JsonConfigs/Pins_photography"; } }
    }
}
