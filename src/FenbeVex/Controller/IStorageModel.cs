/*
 * Declares the same two members as IStateModel: FlushChanges and ToJson.
 */
namespace FenbeVex.Controller
{
    public interface IStorageModel
    {
        void FlushChanges();
        string ToJson();
    }
}
