/*
 * A serializable test of a resource amount against a fixed value with one of five comparisons.
 */
using System;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.UserResourceEngine.Models
{
    [Serializable]
    public class GameResourceCondition
    {
        public GameResourceConfig resource;
        public int value;
        public GameResourceConditionComparison comparison;

        public bool ConditionMet(int currentValue)
        {
            // The current value sits on the left. With value 5, a current value of 5 passes
            // GreaterOrEquals but fails Greater. An enum value outside the five cases reaches the
            // throw below.
            switch (comparison)
            {
                case GameResourceConditionComparison.Equals:                
                    return currentValue == value;
                case GameResourceConditionComparison.Greater:                
                    return currentValue > value;
                case GameResourceConditionComparison.GreaterOrEquals:                
                    return currentValue >= value;
                case GameResourceConditionComparison.Less:                
                    return currentValue < value;
                case GameResourceConditionComparison.LessOrEquals:
                    return currentValue <= value;
            }
            throw new Exception("Comparison not supported");
        }
    }
}
