/*
 * Sends a backend request as a form post and turns the parsed backend reply into a completed act.
 * Subclasses supply a gateway path, which is appended to the settings' server URL, and a request
 * object. The request is serialized to JSON and placed in a single form field named "requestData".
 * Once the base class has parsed the reply, the body's status flag decides success. A failure
 * records the error code, completes the act with a message and raises OnBackendConnectionLost.
 */
using System;
using FenbeVex.Core.Network;
using FenbeVex.Core.Social.Backend.Requests;
using FenbeVex.Core.Social.Backend.responses;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Tickets;
using FenbeVex.Utilities;

namespace FenbeVex.Core.Social.Backend.acts
{
  public abstract class AbstractBackendAct : AbstractRemoteAct, IBackendAct
  {
    public event Action OnBackendConnectionLost;
    
    public BackendResponse Response { get; protected set; }
    
    public uint errorCode;

    protected IBackendServiceSettings Settings;
    /// <summary>
    /// Plain string concatenation, so any separator between server URL and gateway must already be
    /// in one of them.
    /// </summary>
    protected override string RequestUrl { get { return Settings.ServerUrl + Gateway; } }
    protected abstract string Gateway { get; }
    protected abstract BackendRequest BeRequest { get; }
    
    protected override byte[] RequestData
    {
      get
      {
        var f = new UnityEngine.WWWForm ();
        var json = BeRequest.ToJsonString ();
        f.AddField ("requestData", json);
        return f.data;
      }
    }

    protected override string ContenType { get { return "application/x-www-form-urlencoded"; } }

    public AbstractBackendAct(IBackendServiceSettings settings, ITransport transport, ITicketsProvider ticketProvider) : base(transport, ticketProvider)
    {
      Settings = settings;
    }

    public override void Uninit ()
    {
      Settings = null;
      
      base.Uninit ();
    }

    public T GetResponseData<T>()
    {
      // Response is assigned only on the success path below, so this is meant for completed,
      // successful acts.
      return Response.body.GetData<T>();
    }

    protected override void UrlActCompleteHandler(BackendResponse response)
    {
      if(response.body != null && IsResponseValid(response))
      {
        Response = response;
        SetComplete(true);
      }
      else if(response.body == null)
      {
        SetComplete(false, "Can't perform action " + ActName + ":  Empty backend response!");
        OnBackendConnectionLost.Dispatch();
      }
      else
      {
        SetComplete(false, "Can't perform action " + ActName + ": " + response.body.error + " Code: " + response.body.errorCode);
        OnBackendConnectionLost.Dispatch();
      }
    }

    protected virtual bool IsResponseValid(BackendResponse responseData)
    {
      if (responseData.body.status) return true;
      // Kept on the act so the failure code can be read after completion.
      errorCode = responseData.body.errorCode;
      
      return false;
    }
  }
}
