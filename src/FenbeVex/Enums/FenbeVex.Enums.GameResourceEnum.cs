/*
 * Game resource ids with explicit, non-contiguous values, so an entry's number cannot be inferred
 * from its position.
 */
namespace FenbeVex.Enums
{
    public enum GameResourceEnum
    {
        Energy = 1,
        Cash = 2,
        Diamonds = 3,
        Experience = 4,
        Heart = 7,
        ExperienceLevel = 8,

        RomancePoints = 3419,
        BonusEnergy = 29,

        PlayerImage = 100,

        Furniture = 1000,
        Clothes = 2000,
        Location = 3000,

        FollowerPercentage = 10001,
        CashPercentage = 10002
    }
}
