/*
 * Runs a queue of injected items one after another. Play takes the next item, subscribes itself to
 * that item's end event and executes it. Because Execute runs Action and then End, the next item
 * starts when the previous one ends.
 */
using System;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Core.QuateVel
{
	public class EventSequencePlayer
	{
		List<EventSequenceItem> sequence;

		public EventSequencePlayer()
		{
			sequence = new System.Collections.Generic.List<EventSequenceItem>();
		}

		public void AddItem(EventSequenceItem item)
		{
			// Dependencies are injected as items are added, before any of them plays.
			item.Inject();
			sequence.Add(item);
		}

		public void Play()
		{
			// With an empty list, Play just returns, which ends the chain.
			if (sequence.Count > 0)
			{
				EventSequenceItem item = sequence.Shift();
				item.OnEndEvent += Play;
				item.Execute();
			}
		}
	}

	public abstract class EventSequenceItem : Injectable
	{
		public event Action OnEndEvent;

		public void Execute()
		{
			// End follows Action directly, so each item ends as soon as its Action returns.
			Action();
			End();
		}

		public abstract void Action();

		protected void End()
		{
			OnEndEvent.Dispatch();
		}
	}
}
