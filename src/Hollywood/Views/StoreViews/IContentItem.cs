/*
 * Declares a store content item tied to one settable episode config.
 */
using FenbeVex.QuestEngine.Configs;

namespace Hollywood.Views.StoreViews
{
    public interface IContentItem
    {
        EpisodeConfig Episode { get; set; }
    }
}
