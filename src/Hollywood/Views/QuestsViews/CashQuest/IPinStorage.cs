/*
 * Declares pin data and operations. The data is a name, config, click limit, progress, cooldown
 * end time and action text. Progress increases and cooldown both report back as bools.
 */
namespace Hollywood.Views.QuestsViews.CashQuest
{
    public interface IPinStorage
    {
        string Name { get; }
        CashQuestPinConfig PinConfig { get; }
        int MaxClicks { get; }
        int Progress { get;  }
        int CooldownTill { get;  }
        string ActionText { get; }
        bool IncreaseProgress();
        bool Cooldown();
    }
}
