/*
 * Resource kinds, with one handler registered per kind through IResourceUtils.AddDelegate. Any is
 * -1, which keeps it apart from the real kinds numbered from 0.
 */
namespace FenbeVex.UserResourceEngine.Configs
{
    public enum GameResourceType
    {
        Any = -1,
        Generic,
        Energy,
        ExperiencePoints,
        ExperienceLevel,
        QuestTaskPoints,
        Clue,
        RelationshipPoints,
        RelationshipLevel,
        FollowerPoints,
        FollowerLevel
    }
}
