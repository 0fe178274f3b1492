namespace FenbeVex.Core.UI
{
    /// <summary>
    /// Marks a UI view that the widget manager can show by interface.
    /// </summary>
    public interface IUIView
    {
    }
}
