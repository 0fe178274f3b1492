/*
 * Reports tutorial completion as a flag and through an OnComplete event.
 */
using System;

namespace FenbeVex.Game.CareerSystem
{
    public interface ICareerTutorialModel
    {
        bool Complete { get; }
        event Action OnComplete;
    }
}
