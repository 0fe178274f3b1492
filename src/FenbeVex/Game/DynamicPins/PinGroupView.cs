/*
 * Lays out pin views in a fixed set of slots whose number and offsets come from
 * PinGroupViewConfig. Each added pin takes the first free slot, is parented under TaskPinsView and
 * is placed at a base point plus that slot's offset. Pins free their slot automatically when
 * destroyed, and count tracks how many slots are occupied.
 */
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.UI;
using System;
using UnityEngine;

namespace FenbeVex.Game.DynamicPins
{
    public class PinGroupView : IPinGroupView
    {
        [Inject]
        private GlobalViewModel globalViewModel;
        [Inject]
        private ICharacterCollectionConfig characterCollection;
        [Inject]
        private DefaultCharacterManager defaultCharacterManager;
        [Inject]
        private IScriptableObjectConfig<PinGroupViewConfig> viewConfig;
        private IDynamicPinView[] pins;
        private int count;

        public PinGroupView()
        {
        }

        public int ItemsCount
        {
            get
            {
                return count;
            }
        }

        public void AddItem(IDynamicPinView pinView)
        {
            // The first null entry is the first free slot; with slots [A, null, B], this returns
            // 1. A full group returns without adding the pin.
            int index = Array.IndexOf(Pins, null);

            if (index == -1)
            {
                return;
            }

            pinView.OnViewDestroy += OnItemDestroyedHandler;

            // The base point is recomputed on every add, so each pin is placed from the
            // character's position at that moment.
            Vector3 position = BasePosition + viewConfig.Value.pinsOffsets[index];
            // With worldPositionStays false, the localPosition set next is measured in the
            // container's space.
            pinView.transform.SetParent(globalViewModel.TaskPinsView.transform, false);
            pinView.transform.localPosition = position;
            Pins[index] = pinView;
            count++;
        }

        public void RemoveItem(IDynamicPinView pinView)
        {
            // Unhooked before Destroy, because the destroyed view later raises OnViewDestroy,
            // which would otherwise call back into RemoveItem.
            pinView.OnViewDestroy -= OnItemDestroyedHandler;
            int index = Array.IndexOf(Pins, pinView);

            if (index == -1)
            {
                return;
            }

            UnityEngine.Object.Destroy(pinView.transform.gameObject);
            Pins[index] = null;
            count--;
        }

        public void RemoveAll()
        {
            for (int i = 0; i < Pins.Length; i++)
            {
                IDynamicPinView pinView = Pins[i];

                if (pinView == null)
                {
                    continue;
                }
                
                pinView.OnViewDestroy -= OnItemDestroyedHandler;
                UnityEngine.Object.Destroy(pinView.transform.gameObject);
                Pins[i] = null;
            }

            count = 0;
        }

        private IDynamicPinView[] Pins
        {
            get
            {
                // Created on first use and sized by the offsets array at that moment; later config
                // changes do not resize it.
                return pins ?? (pins = new IDynamicPinView[viewConfig.Value.pinsOffsets.Length]);
            }
        }

        private Vector3 BasePosition
        {
            get
            {
                return CalculateBasePosition();
            }
        }

        private Vector3 CalculateBasePosition()
        {
            TaskPinsView pinsParent = globalViewModel.TaskPinsView;
            Transform characterTransform = defaultCharacterManager.DefaultCharacterView.transform;
            // For a character at the world origin with no rotation or scale, this point is (0, 0,
            // -300) before it is converted into the container's local space.
            Vector3 position = characterTransform.TransformPoint(new Vector3(0, 0, -300));
            return pinsParent.transform.InverseTransformPoint(position);
        }

        private void OnItemDestroyedHandler(IDynamicPinView pinView)
        {
            RemoveItem(pinView);
        }
    }
}
