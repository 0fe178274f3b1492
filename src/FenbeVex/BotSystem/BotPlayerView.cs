/*
 * View prefab the bot controller loads; its node canvas holds the bot's behavior tree.
 */
namespace FenbeVex.BotSystem
{
    using FenbeVex.IoC.MCVS;
    using NodeEditorFramework;

    public class BotPlayerView : View, FenbeVex.Utilities.IMonoBehaviour
    {
        public LegacyNodeCanvas nodeCanvas;
    }
}
