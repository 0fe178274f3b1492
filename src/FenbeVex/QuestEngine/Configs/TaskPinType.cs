
/*
 * Defines the two task pin kinds, Standard as 0 and Desperate as 1.
 */
namespace FenbeVex.QuestEngine.Configs
{
    public enum TaskPinType
    {
        Standard,
        Desperate
    }
}
