namespace FenbeVex.Utilities.Tweening
{
    /// <summary>
    /// Easing of a tween, as the game hands it to LeanTween's setEase.
    /// </summary>
    public enum TweenType
    {
        linear,
        easeInCubic,
        easeOutCubic,
        easeInOutQuad,
        clamp
    }
}
