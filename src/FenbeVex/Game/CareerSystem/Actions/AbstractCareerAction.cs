/*
 * Base NodeCanvas action for career job graphs that reaches its job context through fixed
 * blackboard keys. Executing it invokes the callback stored under OnStateUpdate. Config and Data
 * are read from the blackboard on each access, and Fail invokes the callback stored under OnFail.
 * CareerDefaultAction adds nothing to this behavior.
 */
using System;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem.Actions
{
    [Category("Career")]
    public abstract class AbstractCareerAction : ActionTask
    {
        public const string ConfigKey = "Config";
        public const string OnStateUpdateKey = "OnStateUpdate";
        public const string OnFailKey = "OnFail";
        public const string DataKey = "Data";

        protected override void OnExecute()
        {
            blackboard.GetValue<Action>(OnStateUpdateKey).Dispatch();
        }

        protected CareerJobConfig Config 
        {
            get { return blackboard.GetValue<CareerJobConfig>(ConfigKey); }
        }
        
        protected CareerJobData Data
        {
            get { return blackboard.GetValue<CareerJobData>(DataKey); }
        }

        protected void Fail()
        {
            blackboard.GetValue<Action>(OnFailKey).Dispatch();
        }
    }

    public class CareerDefaultAction : AbstractCareerAction
    {
    }
}
