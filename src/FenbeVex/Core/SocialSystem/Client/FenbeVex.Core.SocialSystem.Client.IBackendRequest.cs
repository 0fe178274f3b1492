namespace FenbeVex.Core.SocialSystem.Client
{
    // Holds the request data for SocialSystem backend requests.
    public interface IBackendRequest
    {
        /// <summary>
        /// Gateway names the backend endpoint; Data is the payload sent to it.
        /// </summary>
        string Gateway { get; }
        object Data { get; }
    }
}
