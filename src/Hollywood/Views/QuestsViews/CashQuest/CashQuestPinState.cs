/*
 * Three mining states, Closed, Open and Cooldown; Closed is the zero default.
 */
namespace MZRelease.Source.Game.CashMine
{
    public enum MiningState
    {
        Closed,
        Open,
        Cooldown
    }
}
