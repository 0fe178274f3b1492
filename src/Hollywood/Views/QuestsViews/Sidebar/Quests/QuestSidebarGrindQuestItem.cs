/*
 * Hosts a character selector page and a quest details page and switches between them with the
 * animator states "SwitchPage" and "SwitchPageReverse". Selecting a character blocks further
 * selections, creates a grind quest for that character if none exists, hands the character to the
 * details page and plays the forward switch. Back or UpdateView lets selection happen again. The
 * animator is rebound once before the first switch after each change of Active.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UI;
using UnityEngine;
using FenbeVex.Audio;
using FenbeVex.Utilities;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
	public class QuestSidebarGrindQuestItem : UIView
	{
		#region Injection
		[Inject]
		private IQuestCollectionConfig quests;
		[Inject]
		private IQuestUtilities questUtils;
		[Inject]
		private IQuestsModel questsModel;
		[Inject]
		private ICommandExecutor commandExecutor;
		[Inject]
		private AudioManager audioManager;
		#endregion

		[SerializeField]
		public QuestSidebarGrindQuestCharacterSelectorView selector;

		[SerializeField]
		private QuestSidebarGrindQuestDetailsView details;
		
		[SerializeField]
		private StandardText header;

		[SerializeField]
		private RectTransform arrowRect;

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private RectTransform bounds;

		[SerializeField]
		private float arrowOffset;

		Vector3 arrowReferencePos;
		bool canClickOnCharacters;
		bool rebindDone;

		public Vector2 referenceFrameRect;
		public Vector3 referencePos;

		#region UIView

		public override void Init()
		{
			base.Init();
			selector.InjectMono();
			selector.Init();

			details.InjectMono();
			details.Init();
			details.OnQuestAccepted += OnQuestAcceptedHandler;
			details.OnBack += OnQuestDetailBackHandler;

			selector.OnCharacterSelected += OnCharacterSelectedHandler;
		}

		public override bool Active
		{
			set
			{
				if(base.Active != value)
				{
					base.Active = value;
					// Clearing the flag makes the next SwitchPage rebind the animator, which
					// restarts it from its default state after the object was enabled or disabled.
					rebindDone = false;
				}
			}
		}

		#endregion
		#region Logic

		public void UpdateView()
		{
			canClickOnCharacters = true;
			selector.UpdateView();
		}

		#endregion
		#region Events

		void OnQuestAcceptedHandler(QuestConfig quest)
		{
			SwitchPage();
		}

		void OnQuestDetailBackHandler()
		{
			canClickOnCharacters = true;
			animator.Play("SwitchPageReverse");
		}

		void OnCharacterSelectedHandler(CharacterConfig c)
		{
			// Ignores repeat selections while the details page is showing, until
			// OnQuestDetailBackHandler or UpdateView re-enables them.
			if(!canClickOnCharacters)
				return;

			canClickOnCharacters = false;

			// An id of -1 means no grind quest exists yet, so one is generated before the details
			// page resolves it.
			if(questsModel.grindQuestModel.GetGrindQuestIdByCharacterId(c.id) == -1)
			{
				var cmd = new UpdateAvailableGrindQuestsCommand(false, new[]{ c });
				commandExecutor.Execute(cmd, null);
			}

			details.SetCharacter(c);
			SwitchPage();

			audioManager.PlaySound(audioManager.Config.clickSound, false);
		}

		void SwitchPage()
		{
			if(!rebindDone)
			{
				rebindDone = true;
				animator.Rebind();
			}
			animator.Play("SwitchPage");
		}

		#endregion
		#region Props

		public Vector2 FrameRect
		{
			get
			{
				var rect = bounds.rect;
				return new Vector2(rect.width, bounds.rect.height);
			}
		}

		public float arrowPosition
		{
			get
			{
				return arrowRect.position.y;
			}
			set
			{
				// Places the arrow arrowOffset below the requested y and keeps that position in
				// arrowReferencePos.
				arrowReferencePos = new Vector2(arrowRect.position.x, value - arrowOffset);
				arrowRect.position = arrowReferencePos;
			}
		}

		public float ArrowOffset
		{
			get
			{
				return 0f;
			}
		}

		/// <summary>
		/// Unsubscribes from the child events wired in Init before the base teardown.
		/// </summary>
		public override void Uninit()
		{
			details.OnQuestAccepted -= OnQuestAcceptedHandler;
			details.OnBack -= OnQuestDetailBackHandler;
			selector.OnCharacterSelected -= OnCharacterSelectedHandler;
			base.Uninit();
		}
		#endregion
	}
}
