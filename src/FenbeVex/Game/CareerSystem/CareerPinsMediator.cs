/*
 * Runs one career pin session. Show builds an injected pin flow controller and a waves model
 * seeded with the stored pin progress for the job. It then spawns a counter bar on the game canvas
 * that shows spent versus quest energy and, for timed jobs, a per-second countdown. When the
 * controller finishes, Hide tears everything down and OnFinish is raised. Show must run before
 * Hide, because Hide dereferences the waves model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hollywood.Views.CareerViews;
using Hollywood.Views.RomanceViews;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.RomanceSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerPinsMediator
    {
        private const string PinViewTemplatePath                = "Hollywood/Views/CareerViews/CareerPinView";

        [Inject] private IContainer container;
        [Inject] private IResourceManager resourceManager;
        [Inject] private GameCanvasView gameCanvasView;
        [Inject] private ICareerLocalStorageEntity storage;
        [Inject] private ITimeProvider timeProvider;
        [Inject] private ITimeFormatter timeFormatter;
        [Inject] private ICareerModel careerModel;
        [Inject] private ILocalizationManager localizationManager;

        public event Action OnFinish;

        private CareerPreparationPinCounterBarView progressbarView;
        private CareerPinWavesModel wavesModel;
        private RomancePinFlowController controller;
        /// <summary>
        /// Supplies the remaining quest time for the countdown; Show sets it and Hide nulls it, so
        /// later ticks stop rendering.
        /// </summary>
        private Func<int> getQuestTimeLeft;

        public void Show(IEnumerable<DatePreparationPinConfig> pinConfigs, CareerJobConfig jobConfig, Func<int> getQuestTimeLeft)
        {
            this.getQuestTimeLeft = getQuestTimeLeft;
            controller = new RomancePinFlowController();
            container.Inject(controller);
            // Hide runs before OnFinish, so listeners see the session already torn down.
            controller.OnFinish += () => {
                Hide();
                OnFinish.Dispatch();
            };

            // Saved energy lets a resumed job continue from its earlier pin progress instead of
            // from zero.
            int initialEnergy = storage.GetPinsProgress(jobConfig);

            wavesModel = new CareerPinWavesModel(pinConfigs, jobConfig);
            container.Inject(wavesModel);
            wavesModel.Init(initialEnergy);
            wavesModel.OnPinFinished += UpdateProgressBarValue;

            controller.Start(wavesModel, PinViewTemplatePath);

            // The bar must exist before the first value update, which dereferences it without a
            // null check.
            ShowProgressBar();
            UpdateProgressBarValue();

            if (jobConfig.QuestTime > 0)
            {
                timeProvider.OnSecondUpdate += UpdateProgressBarTime;
                // Renders the timer at once instead of waiting for the first second tick.
                UpdateProgressBarTime(0);
            }
            else
            {
                progressbarView.DisableTimer();
            }
        }

        public void Hide()
        {
            wavesModel.OnPinFinished -= UpdateProgressBarValue;
            timeProvider.OnSecondUpdate -= UpdateProgressBarTime;

            if (controller != null)
            {
                controller.Dispose();
            }
            controller = null;

            DestroyProgressBar();

            getQuestTimeLeft = null;
        }

        private void ShowProgressBar()
        {
            progressbarView = resourceManager.LoadAndInstantiate<CareerPreparationPinCounterBarView>(gameCanvasView.transform, false);
        }

        private void DestroyProgressBar()
        {
            if (progressbarView == null)
            {
                return;
            }

            UnityEngine.Object.Destroy(progressbarView.gameObject);
            progressbarView = null;
        }

        private void UpdateProgressBarValue()
        {
            progressbarView.SetData(new RomancePreparationPinCounterBarData
            {
                Progress = wavesModel.SpentEnergy,
                Total = wavesModel.QuestEnergy
            });
        }

        private void UpdateProgressBarTime(float f)
        {
            // Ignores ticks that arrive after Hide has destroyed the bar or cleared the time
            // source.
            if (progressbarView == null || getQuestTimeLeft == null)
            {
                return;
            }

            progressbarView.SetTimer(timeFormatter.formatTime(getQuestTimeLeft(), false));
        }
    }
}
