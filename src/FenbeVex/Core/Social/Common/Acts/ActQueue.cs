/*
 * Groups acts and completes once every added act has completed. Start drops acts that are already
 * complete, subscribes to the rest, and finishes at once if none remain, including when nothing
 * was added.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace FenbeVex.Core.Social.Common.Acts
{
  public class ActQueue : AbstractAct
  {
    private HashSet<IAct> waitingActions = new HashSet<IAct>();

    public ActQueue() : base()
    {
    }
    
    public void Add(IAct action)
    {
      // Finished acts are ignored; the same instance added twice is stored once.
      if(action.Complete) return;

      waitingActions.Add(action);
    }

    protected override void Start()
    {
      base.Start();
      
      waitingActions.RemoveWhere((act) => { return act.Complete; });

      foreach (var waitingAction in waitingActions)
      {
        waitingAction.TriggerOnComplete<IAct>(OnActionUpdate);
      }

      CheckActionsComplete();
    }

    private void OnActionUpdate(IAct action)
    {
      waitingActions.Remove(action);
      CheckActionsComplete();
    }

    private void CheckActionsComplete()
    {
      if(waitingActions.Count != 0) return;

      SetComplete(true);
    }
  }
}
