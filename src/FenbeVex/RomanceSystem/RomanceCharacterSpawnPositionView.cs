/*
 * Scene marker that announces a spawn point on Awake. After injecting itself and running Init, it
 * dispatches a RomanceCharacterSpawnPositionEvent carrying its transform and whether this is the
 * player's spot. Any exception during that setup is swallowed, and then no event is sent.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Game.Events;
using FenbeVex.IoC.Events;
using UnityEngine;
using Newtonsoft.Json;

namespace FenbeVex.RomanceSystem
{
    public class RomanceCharacterSpawnPositionView : View, Injectable
    {
        [Inject]
        private IEventManager eventManager = default;

        [SerializeField]
        private bool playerPosition;

        private void Awake()
        {
            try
            {
                this.InjectMono();
                this.Init();
                if (this.eventManager != null)
                {
                    this.eventManager.Dispatch(new RomanceCharacterSpawnPositionEvent
                    {
                        playerPosition = this.playerPosition,
                        transform = this.transform
                    });
                }
            }
            catch
            {
                // ignored
            }
        }
    }
}
