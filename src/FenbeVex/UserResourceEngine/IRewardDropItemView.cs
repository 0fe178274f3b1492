/*
 * Contract for a reward drop item in the scene. SetData gives it a resource config, an amount and
 * a GameObject to fly to. StartFly sets it moving, and OnAddReward passes the item itself to
 * listeners.
 */
using System;
using FenbeVex.IoC;
using UnityEngine;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.UserResourceEngine
{
    public interface IRewardDropItemView : Injectable, IMonoBehaviour
    {
        event Action<IRewardDropItemView> OnAddReward;

        GameResourceConfig config { get; set; }
        int amount { get; set; }
        void Collect();
        void SetData(GameResourceConfig config, int amount, GameObject flyTo);
        void StartFly();
        void Init();

        bool Inited { get; }
    }
}
