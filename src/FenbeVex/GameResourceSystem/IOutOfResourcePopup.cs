/*
 * Declares an out-of-resource pop-up that can be initialised from a GameResourceEnum id or from a
 * full GameResourceConfig.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Enums;

namespace FenbeVex.GameResourceSystem
{
    public interface IOutOfResourcePopup : IPopUpView, IMonoBehaviour
    {
        void InitView(GameResourceEnum res);
        void InitView(GameResourceConfig res);
    }
}
