/*
 * Declares predate lookup by character id, each result exposing a mandatory and an optional task.
 */
namespace FenbeVex.RomanceSystem
{
    public interface IPredateModel
    {
        IPredateCharacterModel GetCharacterModel(string characterId);
    }

    public interface IPredateCharacterModel
    {
        RomanceTaskWrapper MandatoryTask { get; }
        RomanceTaskWrapper OptionalTask { get; }
    }
}
