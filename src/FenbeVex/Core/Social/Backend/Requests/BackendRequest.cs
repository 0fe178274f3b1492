/*
 * Wraps a request payload and an auth object into one JSON string, emitting the payload under the
 * key "request".
 */
using Newtonsoft.Json;
namespace FenbeVex.Core.Social.Backend.Requests
{
  public class BackendRequest
	{
		[JsonProperty(PropertyName = "request")]
		public object body { get; set; }

		public object auth { get; set; }

		public string ToJsonString()
		{
			return JsonConvert.SerializeObject(this);
		}
  }
}
