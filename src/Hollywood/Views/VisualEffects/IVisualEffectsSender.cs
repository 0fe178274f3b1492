namespace Hollywood.Views.VisualEffects
{
    /// <summary>
    /// A popup that plays the visual effects of the items it gives, so they are not dropped again.
    /// </summary>
    public interface IVisualEffectsSender
    {
    }
}
