/*
 * Drives the end-of-date flow for one romance character. The caller fills the public fields, calls
 * ShowCompletePopup or ShowFailedPopup, and listens to OnDone. Either popup shows the character,
 * rewards, mood progress and gate info. Closing the popup runs HandleEndDate, and replay opens a
 * confirmation dialog. HandleEndDate runs either a milestone level-up command or a regular date
 * command, queues follow-up popups and raises OnDone. During replay the end popup is moved off
 * screen while the confirmation, out-of-resource and store views are open, and it comes back when
 * they close.
 */
using System;
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Views.RomanceViews;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
	public class HandleDateCompleteOrFailHelper : Injectable
	{
		[Inject]
		private ICommandExecutor commandExecutor;

		[Inject]
		private PopUpManager popUpManager;

		[Inject]
		private IResourceUtils resUtils;
		
		[Inject]
		private ILocalizationManager localizationManager;

		[Inject]
		private ICharacterFactory characterFactory;

		[Inject]
		private IGameResourceModel resModel;

		[Inject]
		private Config config;

		[Inject]
		private DialogVisualUtility dialogVisualUtility;

		[Inject]
		private IRomanceModel model;
		
		[Inject]
		private IContainer container;
		
		/// <summary>
		/// These fields must be set before a Show method is called. resourceRewards is iterated
		/// without a null check, and characterData is read both before and after the closing
		/// command runs.
		/// </summary>
		public CharacterConfig character;
		public int replayCost;
		public IList<GameResourceTransaction> resourceRewards;
		public IList<GameResourceTransaction> pendingTransactions;
		public int breakupPoints;
		public int relationshipPoints;
		public RomanceCharacterData characterData;
		public float dateProgress;
		public IList<RomanceDialogOption> dialogOptions;
		public int nextLevelRelationshipPoints;
		public StandartPopupConfig jealousyPopupConfig;
		public StandartPopupConfig uniqueFurnitureConfig;

		public event Action OnDone;

		private IDateCompletePopup endDatePopup;

		public void ShowFailedPopup()
		{
			endDatePopup = popUpManager.Show<IDateFailedPopup>();
			// The callback sets the character on whichever popup endDatePopup refers to when the
			// callback runs.
			characterFactory.LoadBundleAndCreateCharacter(character, null, null,  characterView =>
			{
				endDatePopup.SetCharacter(characterView);
			});

			foreach (var resource in resourceRewards)
			{
				endDatePopup.AddReward(resource.minValue, resource.resource, resource.resource.sprite);
			}
			
			var distrobutedProgress = resUtils.GetDistributedRomanceProgress(character, relationshipPoints);

			var dateConfig = model.GetDateConfig(characterData.dateId);
			endDatePopup.SetData(localizationManager[character.characterName], distrobutedProgress, dateProgress);
			endDatePopup.SetReplayCost(replayCost);
			// At a milestone gate, the gate failure message from the romance config replaces the
			// date's own failure message.
			if (characterData.milestoneState == RomanceMilestoneState.Gate)
			{
				SetGateInfo(endDatePopup);
				endDatePopup.SetMessage(localizationManager[model.Config.gateFailedMessage]);
			}
			else
			{
				endDatePopup.SetMessage(localizationManager[dateConfig.dateFailedMessage]);
			}
			endDatePopup.CloseClickAction += HandleEndDate;
			endDatePopup.OnReplay += ShowReplayConfirmPopup;
		}

		public void ShowCompletePopup()
		{
			endDatePopup = popUpManager.Show<IDateCompletePopup>();
			characterFactory.LoadBundleAndCreateCharacter(character, null, null, characterView =>
			{
				endDatePopup.SetCharacter(characterView);
			});
			
			foreach (var resource in resourceRewards)
			{
				endDatePopup.AddReward(resource.minValue, resource.resource, resource.resource.sprite);
			}

			// A zero change adds no reward line, but negative values are still listed.
			if (relationshipPoints != 0)
			{
				endDatePopup.AddReward(relationshipPoints, character.relationShipPoints, character.relationShipPoints.sprite);
			}
			
			var distrobutedProgress = resUtils.GetDistributedRomanceProgress(character, relationshipPoints);
			endDatePopup.SetData(localizationManager[character.characterName], distrobutedProgress, dateProgress);
			endDatePopup.SetReplayCost(replayCost);
			if (characterData.milestoneState == RomanceMilestoneState.Gate)
			{
				SetGateInfo(endDatePopup);
			}
			endDatePopup.CloseClickAction += HandleEndDate;
			endDatePopup.OnReplay += ShowReplayConfirmPopup;
		}

		/// <summary>
		/// The target percentage is shown only when the milestone has one above 0. The milestone
		/// helper is new, so it must be injected from the container before Get can use its fields.
		/// </summary>
		private void SetGateInfo(IDateCompletePopup popup)
		{
			var milestone = model.GetMilestoneConfig(character.id, characterData.milestoneLevel);
            if (milestone.percentageGate > 0)
            {
	            popup.SetGatePercentage(milestone.percentageGate);
            }

            var milestoneViewDataHelper = new RomanceCharacterMilestoneViewDataHelper();
            container.Inject(milestoneViewDataHelper);

            var milestoneViewData = milestoneViewDataHelper.Get(character.id);
            
            popup.SetGateData(milestoneViewData);
		}
		
		private void HandleEndDate()
		{
			dialogVisualUtility.FadeCharacter(character, false, 1f);

			var milestoneLevelConfig = model.GetMilestoneConfig(character.id, characterData.milestoneLevel);
			bool isMilestoneLevelup = IsMilestoneLevelup(characterData, milestoneLevelConfig);
			// transactions is the same list as resourceRewards, so pending transactions are
			// appended to resourceRewards itself before the list goes to the command.
			var transactions = resourceRewards;
			if (pendingTransactions != null && pendingTransactions.Count > 0)
			{
				transactions.AddRange(pendingTransactions);
			}
			// The state is cached before the command runs so it can be compared with the state
			// afterwards to detect leaving a crisis.
			var cachedState = characterData.milestoneState;

			// Passing a gate runs the level-up command with the next level's point threshold.
			// Otherwise the date command applies relationship and breakup points.
			if (isMilestoneLevelup)
			{
				var command = new RomanceMilestoneLevelupCommand(character, transactions, relationshipPoints, nextLevelRelationshipPoints);
				command.Inject();
				commandExecutor.Execute(command);
			}
			else
			{
				var command = new RomanceTriggerDateCommand(character, transactions, relationshipPoints, breakupPoints);
				command.Inject();
				commandExecutor.Execute(command);
			}
			
			// Follow-up popups appear only for a positive gain. Going from Crisis to any other
			// state shows the out-of-crisis popup, and any other gain shows the progress popup.
			if (relationshipPoints > 0)
			{
				var isCrisisEnding = cachedState == RomanceMilestoneState.Crisis && characterData.milestoneState != RomanceMilestoneState.Crisis;
				if (isCrisisEnding)
				{
					ShowOutOfCrisisPopup();
				}
				else
				{
					ShowProgressPointsPopup();
				}
			}
			
			// The cheating flag comes from the config fetched before the command. The level 5
			// check reads the character's milestone level after the command.
			if (isMilestoneLevelup && milestoneLevelConfig.isCheating)
			{
				ShowStandardPopup(jealousyPopupConfig);
			}
			if (isMilestoneLevelup && characterData.milestoneLevel == 5)
			{
				ShowStandardPopup(uniqueFurnitureConfig);
			}

			OnDoneAction();
		}
		
		private void ShowProgressPointsPopup()
		{
			var data = new RomanceInterestCharacterViewDataHelper();
			container.Inject(data);
			var viewData = data.Get(character.id);
			var popup = popUpManager.Show<IRomanceProgressPointsPopup>();
			popup.SetData(viewData);
		}

		private void ShowOutOfCrisisPopup()
		{
			var data = new RomanceInterestCharacterViewDataHelper();
			container.Inject(data);
			var viewData = data.Get(character.id);
			var popup = popUpManager.Show<IRomanceOutOfCrisisPopup>();
			popup.SetData(viewData);
		}
		
		/// <summary>
		/// The cancel, premium and close buttons are hidden, so the popup's close action is its
		/// only way out.
		/// </summary>
		private void ShowStandardPopup(StandartPopupConfig config)
		{
			var popup = popUpManager.Show<StandardPopUp>(null, true, true, false, false);
			popup.HeaderText =  config.title;
			popup.Text1 = config.text1;
			popup.Text2 = config.text2;
			popup.MiddleImage =  config.sprite;
			popup.CloseClickAction = () =>
			{
				popup.Hide();
			};
			popup.CancelButtonVisible = false;
			popup.PremiumButtonVisible = false;
			popup.CloseButtonVisible = false;
		}
		
		/// <summary>
		/// Removes the store-hide listener that the out-of-resource path may have added, so it
		/// cannot move the popup after the flow ends.
		/// </summary>
		private void OnDoneAction()
		{
			popUpManager.OnHideUIView -= OnHideUIView;
			OnDone.Dispatch();
		}
		
		/// <summary>
		/// A level-up needs all of these: gate state, the model allowing it, date progress at or
		/// above a set percentage gate, and a matching chosen option when a dialog option gate is
		/// set. For example, a 0.8 gate with 0.75 progress returns false.
		/// </summary>
		private bool IsMilestoneLevelup(RomanceCharacterData characterData, RomanceCharacterMilestoneConfig milestoneLevelConfig)
		{
			if (characterData.milestoneState != RomanceMilestoneState.Gate)
			{
				return false;
			}
			if (!model.CanMilestoneLevelUp(character.id))
			{
				return false;
			}
			if (milestoneLevelConfig.percentageGate > 0)
			{
				var progress = model.GetDateProgress(characterData.dateData.points);
				if (progress < milestoneLevelConfig.percentageGate)
				{
					return false;
				}
			}
			if (milestoneLevelConfig.dialogOptionGate != RomanceDialogOption.None)
			{
				if (dialogOptions == null || !dialogOptions.Contains(milestoneLevelConfig.dialogOptionGate))
				{
					return false;
				}
			}
			return true;
		}

		private void ShowReplayConfirmPopup() 
		{
			ShowOrHideCompletePopup(false);
			var view=	popUpManager.Show<IDateReplayConfirmationPopup>(null,true,false,false);
			view.SetData(replayCost);
			view.OnAccept += HandleReplayConfirmAccept;
			view.OnDecline += HandleReplayConfirmDecline;
		}
		
		/// <summary>
		/// CanExecute decides affordability. On success the popup is restored and hidden, the
		/// replay runs and the flow ends. Otherwise the diamonds popup opens and the end popup
		/// stays off screen.
		/// </summary>
		private void HandleReplayConfirmAccept()
		{
			var command =	new RomanceReplayDateCommand(character,replayCost);
			command.Inject();
			if (command.CanExecute)
			{
				ShowOrHideCompletePopup(true);
				endDatePopup.Hide();
				commandExecutor.Execute(command);
				OnDoneAction();
			}
			else
			{
				ShowOutOfDiamondsPopup(GameResourceEnum.Diamonds);
			}
		}
		
		private void HandleReplayConfirmDecline() 
		{
			ShowOrHideCompletePopup(true);
		}

		private void ShowOutOfDiamondsPopup(GameResourceEnum resEnum)
		{
			var view =	popUpManager.Show<GameResourceSystem.IOutOfResourcePopup>(null,true,false,false);
			view.InitView(resEnum);
			// If the store is open when this popup hides, the end popup stays off screen until
			// OnHideUIView sees the store close.
			view.OnHideComplete += (popUpView) =>
			{
				if (!popUpManager.IsShown<Store.IStoreView>())
				{
					ShowOrHideCompletePopup(true);
				}
			};
			popUpManager.OnHideUIView -= OnHideUIView;
			popUpManager.OnHideUIView += OnHideUIView;
		}
		
		private void ShowOrHideCompletePopup(bool show)
		{
			// Hiding sets the anchored y to 2500, which moves the popup off screen without closing
			// it; showing sets it back to 0.
			var y = show ? 0 : 2500;
			var rect = (endDatePopup.transform as RectTransform);
			rect.anchoredPosition = new UnityEngine.Vector2(0, y);
		}
		
		private void OnHideUIView(FenbeVex.Core.UI.IPopUpView obj)
		{
			if (obj is Store.IStoreView)
			{
				popUpManager.OnHideUIView -= OnHideUIView;
				ShowOrHideCompletePopup(true);
			}
		}
	}
}
