/*
 * Shows follower points for the Fashion, Journalism and Photography careers. Each Show reads all
 * three from the injected career model again, so the values refresh every time the panel opens.
 */
using FenbeVex.Game.CareerSystem;
using FenbeVex.IoC;
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.CareerViews
{
    public class CareerGearFollowerInfoPanel : UIView, Injectable
    {
        /// <summary>
        /// Read only in Show; injected, so it must be set before Show runs.
        /// </summary>
        [Inject] private ICareerModel careerModel;
        [SerializeField] private FenbeVex.UI.StandardText fashionFollowerPoints;
        [SerializeField] private FenbeVex.UI.StandardText journalismFollowerPoints;
        [SerializeField] private FenbeVex.UI.StandardText photographyFollowerPoints;

        public override void Show()
        {
            base.Show();
            // Each count is written as its plain ToString value, with no formatting.
            fashionFollowerPoints.text = careerModel.GetFollowerPoints(CareerType.Fashion).ToString();
            journalismFollowerPoints.text = careerModel.GetFollowerPoints(CareerType.Journalism).ToString();
            photographyFollowerPoints.text = careerModel.GetFollowerPoints(CareerType.Photography).ToString();
        }
    }
}
