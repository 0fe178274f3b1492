using System;
using System.Collections.Generic;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace FenbeVex.SequencePlayer
{
    /// <summary>
    /// One step of a slide-in sequence; SequencePlayer plays the steps in order.
    /// </summary>
    public interface IProgressAnimation
    {
    }

    /// <summary>
    /// Shows the slide-in with a title, or with a character's icon, level and progress.
    /// </summary>
    public class ProgressShow : IProgressAnimation
    {
        public readonly string title;
        public readonly Sprite icon;
        public readonly int level;
        public readonly int value;
        public readonly int maxValue;
        public readonly bool isRomance;

        public ProgressShow(string title)
        {
            this.title = title;
        }

        public ProgressShow(Sprite icon, int level, int value, int maxValue, bool isRomance)
        {
            this.icon = icon;
            this.level = level;
            this.value = value;
            this.maxValue = maxValue;
            this.isRomance = isRomance;
        }
    }

    public class ProgressSetLevel : IProgressAnimation
    {
        public readonly int level;

        public ProgressSetLevel(int level)
        {
            this.level = level;
        }
    }

    public class ProgressSetValue : IProgressAnimation
    {
        public readonly int maxValue;
        public readonly int value;

        public ProgressSetValue(int maxValue, int value)
        {
            this.maxValue = maxValue;
            this.value = value;
        }
    }

    /// <summary>
    /// Animates the bar to a value; the next step waits for the animation.
    /// </summary>
    public class ProgressAnimateTo : IProgressAnimation
    {
        public readonly int value;

        public ProgressAnimateTo(int value)
        {
            this.value = value;
        }
    }

    public class ProgressShowReward : IProgressAnimation
    {
        public readonly List<GameResourceTransaction> reward;

        public ProgressShowReward(List<GameResourceTransaction> reward)
        {
            this.reward = reward;
        }
    }

    /// <summary>
    /// Runs an action (may be null) when the sequence reaches it.
    /// </summary>
    public class ProgressAction : IProgressAnimation
    {
        public readonly Action action;

        public ProgressAction(Action action)
        {
            this.action = action;
        }
    }

    /// <summary>
    /// Waits the given seconds, then hides the slide-in unless more steps were queued meanwhile.
    /// </summary>
    public class ProgressHideInSecondsIfThereIsNoMoreTasks : IProgressAnimation
    {
        public readonly float seconds;

        public ProgressHideInSecondsIfThereIsNoMoreTasks(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
