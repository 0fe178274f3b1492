/*
 * Declares the relationships manager lifecycle: Init takes separate relationship and romance
 * sequence players, Uninit tears down, and one call checks pending level-up rewards.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.SequencePlayer;

namespace FenbeVex.RelationshipSystem
{
    public interface IRelationshipsManager : ISingleton, Injectable, IManager
    {
		void Init(SequencePlayer.SequencePlayer relationshipPlayer, SequencePlayer.SequencePlayer romancePlayer);
        void TryToShowLevelUpPopupIfPendingRelationshipRewardsExist();
        void Uninit();
    }
}
