using UnityEngine.UI;

namespace FenbeVex.UI
{
    /// <summary>
    /// The game's text input field.
    /// </summary>
    public class MZInputField : InputField
    {
    }
}
