using System;
using FenbeVex.Utilities;

namespace Hollywood.Views.IntroSystem
{
    /// <summary>
    /// First-run intro screen shown by the IntroSystemManager.
    /// </summary>
    public interface IIntroSystemView : IMonoBehaviour
    {
        event Action skipEvent;
        event Action completEvent;
        bool ActiveSkipButton { set; }
        void Init();
        void Hide();
    }
}
