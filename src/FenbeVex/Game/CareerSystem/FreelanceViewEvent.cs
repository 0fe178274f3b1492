/*
 * Game event carrying an Open flag and the CareerType it concerns.
 */
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.CareerSystem
{
    public class FreelanceViewEvent : GameEvent
    {
        public bool Open;

        public CareerType Type;
    }
}
