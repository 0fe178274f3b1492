/*
 * Declares an address book view filled from an array of relationship character view data.
 */
using FenbeVex.Core.UI;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceInterestAddressBookView : IUIView, IMonoBehaviour
    {
        void SetData(RelationshipCharacterViewData[] dataArray);
    }
}
