/*
 * A manually completed act: nothing runs until Trigger is called, which marks it complete, stores
 * an optional error and notifies subscribers. Success is derived solely from the error message
 * being null.
 */
using System;
using Object = UnityEngine.Object;

namespace FenbeVex.Core.Social.Common.Acts
{
  public class TriggerAct : IAct
  {
    public bool Complete { get; private set; }
    public bool Success { get { return ErrorMessage == null; } }
    public bool Cancelled { get { return ErrorMessage == null && !Success; } }
    public string ErrorMessage { get; private set; }
    public bool Uninited { get { return false; } }

    private Action<IAct> onComplete;
    private event Action<IAct> OnComplete
    {
      add { onComplete += value; }
      remove { onComplete -= value; }
    }

    public TriggerAct()
    { }

    public void Uninit()
    { }

    public IAct TriggerOnComplete<T>(Action<T> handler) where T : IAct
    {
      if(handler == null)
        return this;

      Action<IAct> callback = delegate(IAct parameter) { handler((T)parameter); } ;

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

    /// <summary>
    /// Callbacks are never cleared, so each further call overwrites the error and invokes every
    /// subscriber again.
    /// </summary>
    public void Trigger(string errorMessage = null)
    {
      Complete = true;
      ErrorMessage = errorMessage;

      if(onComplete != null)
        onComplete(this);
    }
  }
}
