/*
 * Wraps a CareerPlayerStatsView for the jobs tab: it runs injection on that view, then initialises
 * it from the career model.
 */
using FenbeVex.Game.CareerSystem;
using FenbeVex.IoC;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
	public class CareerJobsViewJobsInfoView2 : UIView, Injectable
	{
		[SerializeField]
		private CareerPlayerStatsView playerStatsView;

		public void Init(CareerViewModel model)
		{
			playerStatsView.Inject();
			playerStatsView.InitStats(model);
		}
	}
}
