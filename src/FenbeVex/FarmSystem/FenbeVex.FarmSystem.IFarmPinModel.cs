/*
 * Farm pin model over a data wrapper: it starts farming, tries a skip that returns a bool, and
 * collects the reward.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.FarmSystem
{
    public interface IFarmPinModel : Injectable, IModel
    {
        FarmPinDataWrapper DataWrapper { get; }
        void StartFarming();
        bool SkipFarming();
        void CollectReward();
    }
}
