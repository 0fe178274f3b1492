namespace FenbeVex.Game.CommonUI
{
    /// <summary>
    /// The confirm popup the back button opens (asks whether to quit).
    /// </summary>
    public interface IBackButtonConfirmPopup : IConfirmPopup
    {
    }
}
