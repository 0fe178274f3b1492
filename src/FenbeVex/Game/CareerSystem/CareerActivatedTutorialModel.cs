/*
 * Tutorial model that reports complete from the start; this class never raises its OnComplete
 * event.
 */
using System;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerActivatedTutorialModel : ICareerTutorialModel
    {
        public event Action OnComplete;

        public bool Complete => true;
    }
}
