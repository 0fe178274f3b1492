/*
 * Runs an act as one HTTP request through the transport and parses the reply as a backend
 * response. Start hands the subclass's URL, body, headers and content type to the transport, with
 * a ten-second timeout and two retries unless overridden. The completion handler fails the act on
 * a transport error, a null result, unparseable JSON or a missing response body. Otherwise it
 * passes the parsed response to UrlActCompleteHandler, which subclasses override to judge the
 * reply.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using FenbeVex.Core.Network;
using FenbeVex.Core.Social.Backend.responses;
using FenbeVex.Core.Social.Common.Tickets;
using FenbeVex.Utilities;

namespace FenbeVex.Core.Social.Common.Acts
{
  public abstract class AbstractRemoteAct : AbstractAct
  {
    public event Action OnRemoteConnectionLost;
    
    protected ITransport Transport;
    protected abstract string RequestUrl { get; }
    protected abstract byte[] RequestData { get; }
    protected abstract string ContenType { get; }
    protected string ActName { get { return GetType().Name; } }
    protected virtual IDictionary<string, string> Headers { get { return null; } }
    protected virtual uint RetryCount { get { return 2; } }
    protected virtual uint SecTimeout { get { return 10; } }

    protected AbstractRemoteAct(ITransport transport, ITicketsProvider ticketProvider) : base(ticketProvider)
    {
      Transport = transport;
    }

    public override void Uninit()
    {
      Transport = null;

      base.Uninit();
    }

    protected override void Start()
    {
        base.Start();
        Transport.RequestAsync(
          RequestUrl,
          UrlTransportActionCompleteHandler,
          RequestData,
          Headers,
          ContenType,
          SecTimeout,
          RetryCount);
    }

    private void UrlTransportActionCompleteHandler(NetworkTask task)
    {
      // Only transport failures and null results raise OnRemoteConnectionLost; parse errors and
      // empty bodies fail the act without raising it.
      if(!task.success)
      {
        SetComplete(false, "Can't perform remote action @ " + RequestUrl + ": " + task.error + " NetworkTask Response:  " + task.result);
        OnRemoteConnectionLost.Dispatch();
        return;
      }
      if(task.result == null)
      {
        SetComplete(false, "Response from server is empty!");
        OnRemoteConnectionLost.Dispatch();
        return;
      }
     BackendResponse response;
      try
      {
        response = JsonConvert.DeserializeObject<BackendResponse>(task.result);
      }
      catch(Exception e)
      {
        SetComplete(false, "Response parseing error: " + e.Message);
        return;
      }
      //HANDLE NULL RESPONSE

      if (response == null || response.body == null)
      {
        SetComplete(false, "Response body from server is empty!");
        return;
      }

      UrlActCompleteHandler(response);
    }

    /// <summary>
    /// By default any parsed reply that has a body counts as success.
    /// </summary>
    protected virtual void UrlActCompleteHandler(BackendResponse response)
    {
      SetComplete(true);
    }
  }
}
