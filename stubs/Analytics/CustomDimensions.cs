// Stand-in for the custom dimension indices set up in the Google Analytics property (the dimension numbers hits carry).
public static class CustomDimensions
{
    public const int StoryQuest = 1;
    public const int InstalledDate = 2;
    public const int Device = 3;
    public const int Level = 4;
    public const int Episode = 5;
    public const int OS = 6;
}
