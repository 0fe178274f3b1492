/*
 * Declares a relationship level-up popup that takes a character and a level, accepts a write-only
 * model and exposes its rewards widget.
 */
using Hollywood.Views.Relationship;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace FenbeVex.RelationshipSystem
{
    public interface IRelationshipLevelUpPopup : IPopUpView, IMonoBehaviour
    {
        NewRelationshipLevelPopupModel model { set; }
        IRewardsWidget RewardsWidget { get; }
        void SetData(CharacterConfig character, int level);
    }
}
