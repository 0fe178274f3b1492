/*
 * Base unit of asynchronous work with a one-shot completion state. Perform marks the act as
 * running, optionally takes a ticket from the provider, and calls Start either at once or when the
 * ticket becomes active. Subclasses do their work in Start and finish with SetComplete.
 * SetComplete records the outcome, invokes the completion callbacks, then releases the ticket and
 * drops the callbacks. Uninit releases the same resources and resets the state.
 */
using System;
using FenbeVex.Core.Social.Common.Tickets;
using FenbeVex.Core.Social.Common.Utils;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace FenbeVex.Core.Social.Common.Acts
{
  public class AbstractAct : Uninitable, IAct
  {
    /// <summary>
    /// Shared by all acts and not synchronized; ids are zero-padded to seven digits in first-access
    /// order, e.g. the third id handed out is "0000002".
    /// </summary>
    private static uint _actionsCount;
    private static string GetNewActionId()
    {
      string id = _actionsCount.ToString("D" + 7);
      _actionsCount++;
      return id;
    }

    public bool Complete { get; private set; }
    public bool Success { get; private set; }
    public bool Cancelled { get; private set; }
    public string ErrorMessage { get; private set; }

    private Action<IAct> onComplete;
    protected event Action<IAct> OnComplete
    {
      add { onComplete += value; }
      remove { onComplete -= value; }
    }

    protected bool Performing;
    protected ITicketsProvider TicketProvider;

    private ITicket _ticket;
    private string _actionId;

    public string ActionId
    {
      // Assigned lazily, so an act whose id is never read consumes no number.
      get { return _actionId ?? (_actionId = GetNewActionId()); }
    }

    protected Stopwatch Watch;

    public AbstractAct(ITicketsProvider ticketProvider = null)
    {
      Watch = new Stopwatch();
      TicketProvider = ticketProvider;
    }

    public override void Uninit()
    {
      if(Performing)
      {
        Debug.Log("[" + GetType().Name + "] " + "Being disposed while performing!!");
      }
      ReleaseTicketAndComplete();

      Performing = false;
      Complete = false;
      ErrorMessage = null;
      _actionId = null;
      Watch = null;

      base.Uninit();
    }

    public virtual IAct Perform()
    {
      // A repeated call only logs a warning and returns the same act.
      if(Performing || Complete)
      {
        Debug.LogWarning("[" + GetType().Name + "] " + (Performing ? "Already performing" : "Already complete!"));
      }
      else
      {
        Performing = true;

        if(TicketProvider != null)
        {
          _ticket = TicketProvider.GetTicket();
          Debug.Log("[" + GetType().Name + "] " + "TicketProvider returned ticket with id: " + _ticket);
        }

        // With an inactive ticket, Start waits for the ticket's OnActive; with no provider or an
        // active ticket, Start runs synchronously inside Perform.
        if(_ticket != null && !_ticket.Active)
        {
          Debug.Log("[" + GetType().Name + "] " + "Waiting for active ticket.(" + (_ticket != null) + !_ticket.Active + ")");
          _ticket.OnActive += Start;
        }
        else
        {
          Start();
        }
      }

      return this;
    }

    public IAct TriggerOnComplete<T>(Action<T> handler) where T : IAct
    {
      if(handler == null)
        return this;

      // The cast throws if this act's runtime type is not a T.
      Action<IAct> callback = delegate (IAct parameter) {
        handler((T)parameter);
      };

      // Subscribing after completion calls the handler immediately instead of queueing it.
      if(!Complete)
      {
        onComplete += callback;
      }
      else
      {
        callback(this);
      }

      return this;
    }

    public override string ToString()
    {
      return string.Format("[{0} (id:{1})]", GetType().Name, ActionId);
    }

    protected virtual void Start()
    {
    }

    protected virtual void SetComplete(bool success = true, string errorMessage = null, bool cancelled = false)
    {
      Success = success;
      ErrorMessage = errorMessage;
      Cancelled = cancelled;

      // Performing is cleared even on a duplicate completion, which only logs and does not re-run
      // callbacks.
      Performing = false;

      if(Complete)
      {
        Debug.LogWarning(" " + this + " " + "Already complete!" + " " + (success ? "Successful!" : errorMessage));
      }
      else
      {
        Complete = true;

        if(!success)
        {
          Debug.Log(this + " " + (success ? "Successful!" : (!cancelled ? "With error: " + errorMessage : "Act was cancelled, error message: " + errorMessage)) + " " + (onComplete == null ? string.Empty : "(" + onComplete.GetInvocationList().Length + ")"));
        }

        if(onComplete != null)
          onComplete(this);

        ReleaseTicketAndComplete();
      }
    }

    private void ReleaseTicketAndComplete()
    {
      // Skipped once the act reports Uninited.
      if(Uninited) return;

      // Dropping the provider means a later Perform takes no new ticket.
      TicketProvider = null;

      if(_ticket != null)
      {
        // if ticket is active so we have gotten it, then release it, otherwise we are waiting it, release it once it becomes active
        if(_ticket.Active)
        {
          _ticket.Release();
          _ticket = null;
        }
        else
        {
          // The ticket is still pending, so Start is unhooked and the work never begins; the
          // ticket is released as soon as it activates. Removing before adding leaves exactly one
          // ReleaseWhenActive subscription.
          _ticket.OnActive -= Start;
          _ticket.OnActive -= ReleaseWhenActive;
          _ticket.OnActive += ReleaseWhenActive;
        }
      }

      onComplete = null;
    }

    private void ReleaseWhenActive()
    {
      if(_ticket == null) return;

      _ticket.OnActive -= ReleaseWhenActive;
      _ticket.Release();
      _ticket = null;
    }

    /// <summary>
    /// Each access builds a new, already completed act, so TriggerOnComplete on it runs the handler
    /// at once.
    /// </summary>
    public static IAct SuccessAct
    {
      get
      {
        return new AbstractAct(null)
        {
          Success = true,
          Complete = true
        };
      }
    }

    public static IAct FailAct
    {
      get
      {
        return new AbstractAct(null)
        {
          Success = false,
          Complete = true
        };
      }
    }
  }
}
