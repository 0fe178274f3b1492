/*
 * Models the backend's JSON reply: an outer "response" object with a status flag, API version,
 * error text and code, and a free-form "data" object that GetData converts to a caller-chosen
 * type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FenbeVex.Core.Social.Backend.responses
{
  public class BackendResponse
  {
    [JsonProperty(PropertyName = "response")]
    public readonly Response body;

    public class Response
    {
      [JsonProperty(PropertyName = "status")]
      public readonly bool status;

      [JsonProperty(PropertyName = "data")]
      protected readonly JObject data;

      [JsonProperty(PropertyName = "apiVersion")]
      public readonly string apiVersion;

      [JsonProperty(PropertyName = "error")]
      public readonly string error;

      [JsonProperty(PropertyName = "errorCode")]
      public readonly uint errorCode;

      public T GetData<T>()
      {
        return data.ToObject<T>();
      }
    }
  }
}
