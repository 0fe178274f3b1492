/*
 * Keeps screen features from overlapping. When one feature activates, every other registered
 * feature is hidden, and when it finishes it is removed and the rest are shown again. Features
 * added later take the current visibility, and leaving the Normal scene mode hides all but the
 * active feature.
 */
using FenbeVex.IoC;
using FenbeVex.SceneSystem;
using System;
using System.Collections.Generic;

namespace FenbeVex.Game.FeatureSynchronization
{
    public class SharedScreen : IDisposable, ISharedScreen
    {
        [Inject]
        private IScenesManager scenesManager;

        /// <summary>
        /// Visibility the non-active features should have; it starts true so early features are
        /// shown.
        /// </summary>
        private bool currentFeaturesVisibility = true;
        private IFeatureOnTheScreen activeFeature;
        private readonly List<IFeatureOnTheScreen> features = new List<IFeatureOnTheScreen>();

        public void Init()
        {
            scenesManager.OnSceneModeChanged += HandlerOnSceneModeChanged;
        }

        public void Dispose()
        {
            // Only detaches handlers; the list itself keeps its entries.
            int count = features.Count;
            for (int i = 0; i < count; i++)
            {
                IFeatureOnTheScreen feature = features[i];
                feature.OnActivate -= OnFeatureActivateHandler;
                feature.OnFinish -= OnFeatureFinishHandler;
            }

            scenesManager.OnSceneModeChanged -= HandlerOnSceneModeChanged;
        }

        public void AddFeature(IFeatureOnTheScreen feature)
        {
            feature.OnActivate += OnFeatureActivateHandler;
            feature.OnFinish += OnFeatureFinishHandler;

            // A feature added while another is active starts hidden.
            feature.Visible = currentFeaturesVisibility;
            features.Add(feature);
        }

        public void RemoveFeature(IFeatureOnTheScreen feature)
        {
            feature.OnActivate -= OnFeatureActivateHandler;
            feature.OnFinish -= OnFeatureFinishHandler;
            features.Remove(feature);
        }

        private void OnFeatureActivateHandler(IFeatureOnTheScreen feature)
        {
            activeFeature = feature;
            currentFeaturesVisibility = false;
            SetFeaturesVisibility(currentFeaturesVisibility, feature);
        }

        private void OnFeatureFinishHandler(IFeatureOnTheScreen feature)
        {
            // The feature is removed first, so the finishing feature is left out of the visibility
            // pass below.
            RemoveFeature(feature);
            currentFeaturesVisibility = true;
            SetFeaturesVisibility(currentFeaturesVisibility, feature);
        }

        private void HandlerOnSceneModeChanged(SceneMode sceneMode)
        {
            // Outside Normal mode everything but the active feature is hidden, but the stored flag
            // is kept for the return to Normal.
            bool visibility = sceneMode == SceneMode.Normal && currentFeaturesVisibility;
            SetFeaturesVisibility(visibility, activeFeature);
        }

        /// <summary>
        /// Features are compared by reference, and a null exceptFeature sets every feature.
        /// </summary>
        private void SetFeaturesVisibility(bool value, IFeatureOnTheScreen exceptFeature = null)
        {
            int count = features.Count;
            for (int i = 0; i < count; i++)
            {
                IFeatureOnTheScreen feature = features[i];
                if (feature == exceptFeature)
                {
                    continue;
                }

                feature.Visible = value;
            }
        }
    }
}
