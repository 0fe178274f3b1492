/*
 * Marks a scene spot and the episode whose clue widget should appear there.
 */
using UnityEngine;
using FenbeVex.QuestEngine.Configs;

namespace Hollywood.Views.ClueView
{
	public class CluePlaceholder : MonoBehaviour
	{
		[SerializeField]
		private EpisodeConfig episode;

		public EpisodeConfig Episode
		{
			get { return episode; }
		}
	}
}
