/*
 * A single editable row of the level debug panel. The owning view sets the config, cap and
 * character fields after cloning the row, then calls UpdateView to show the current values. Start
 * wires the plus and minus buttons to edit the typed level locally. It wires the other buttons to
 * raise events that carry this row for the owner to handle. For rows with a character and an
 * active milestone dropdown, Start also loads the milestone options.
 */
using System;
using FenbeVex.Localization;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuateVel.View
{
	public class FakeLevelView : FenbeVex.IoC.MCVS.View
	{
		public Image Image;
		public Text CharacterName;
		public Text Label;
		public Text CurrentLevel;
		public Text CurrentCap;
		public Text CurrentPoints;

		public InputField LevelInput;
		public Button ApplyButton;

		public Button MilestoneApplyButton;
		public Button RelationshipPointsApplyButton;
		public InputField RelationshipPointsInput;
		public Button DateButton;
		public Dropdown MilestoneConfigs;

		public Button PlusButton;
		public Button MinusButton;

		/// <summary>
		/// The creating view sets these after cloning; they are not set in the inspector.
		/// </summary>
		[HideInInspector]
		public GameResourceConfig levelConfig;

		[HideInInspector]
		public GameResourceConfig pointsConfig;

		[HideInInspector]
		public int cap;

		[HideInInspector]
		public CharacterConfig character;

		public event Action<FakeLevelView> OnApplyClicked;
		public event Action<FakeLevelView> OnDateClicked;
		public event Action<FakeLevelView> OnMilestoneApplyClicked;
		public event Action<FakeLevelView> OnRelationshipPointsClicked;

		private FakeLevelViewHelper helper;

		private void Start()
		{
			helper = this.Resolve<FakeLevelViewHelper>();

			// Plus has no upper bound here; the cap only limits the level when it is applied.
			this.PlusButton.onClick.AddListener(() =>
			{
				int level = Level;
				this.LevelInput.text = (++level).ToString();
			});

			this.MinusButton.onClick.AddListener(() =>
			{
				int level = Level;
				// Minus stops at 0: from 0 it would give -1, which Math.Max turns back into 0.
				this.LevelInput.text = Math.Max(0, --level).ToString();
			});

			this.ApplyButton.onClick.AddListener(() =>
			{
				this.OnApplyClicked.Dispatch(this);
			});

			this.MilestoneApplyButton.onClick.AddListener(() =>
			{
				this.OnMilestoneApplyClicked.Dispatch(this);
			});

			this.RelationshipPointsApplyButton.onClick.AddListener(() =>
			{
				this.OnRelationshipPointsClicked.Dispatch(this);
			});

			this.DateButton.onClick.AddListener(() =>
			{
				this.OnDateClicked.Dispatch(this);
			});

			// Start runs after the creating view has set character and shown the dropdown, so only
			// romance rows pass this check.
			if (character != null && this.MilestoneConfigs.isActiveAndEnabled)
			{
				this.MilestoneConfigs.options = helper.GetMilestoneConfigOptions(character.id);
			}
		}

		internal void UpdateView(string currentLevel, string points)
		{
			// The relationship prefix is removed from the name wherever it occurs.
			this.Label.text = levelConfig.name.Replace("RelationshipLevel_Character_", string.Empty);
			this.CurrentLevel.text = currentLevel;
			this.CurrentCap.text = this.cap.ToString();
			this.LevelInput.text = currentLevel;
			this.CurrentPoints.text = points;
			this.CharacterName.text = this.character != null ? this.character.characterName.Translate() : string.Empty;
			// Character rows show the character's sprite from the atlas; other rows use the level
			// config's sprite.
			this.Image.sprite = this.character != null
								? this.Resolve<IResourceManager>().LoadSpriteFromAtlas(this.character.characterQuestSpritePath)
								: levelConfig.sprite;
		}

		public int Level
		{
			get
			{
				// An empty field is written back as "0" so that the field and the returned value
				// agree. Convert.ToInt16 throws on non-numeric text or on values outside the short
				// range.
				if (string.IsNullOrEmpty(this.LevelInput.text))
				{
					this.LevelInput.text = "0";
				}

				return Convert.ToInt16(this.LevelInput.text);
			}
		}
	}
}
