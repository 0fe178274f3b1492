/*
 * Declares an object that carries a read-write localization text key.
 */
namespace FenbeVex.Localization
{
    public interface ILocalizedText
    {
        string TextKey { get; set; }
    }
}
