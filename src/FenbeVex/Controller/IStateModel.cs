/*
 * Declares a model that can flush changes and serialise itself to a JSON string.
 */
namespace FenbeVex.Controller
{
    public interface IStateModel
    {
        void FlushChanges();
        string ToJson();
    }
}
