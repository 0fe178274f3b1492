/*
 * Empty class with no fields or properties, only a parameterless constructor.
 */
namespace FenbeVex.Core.Social.Facebook.Components.Requests
{
	public class IncomingFacebookAppRequestVO
	{
		public IncomingFacebookAppRequestVO ()
		{
		}
	}
}
