/*
 * Declares a holder of a read-write QuestSceneObjectsCollection.
 */
namespace FenbeVex.QuestEngine.Configs
{
    public interface IQuestSceneObjectsCollection
    {
        QuestSceneObjectsCollection QuestSceneObjectsCollection { get; set; }
    }
}
