namespace Hollywood.Configs
{
    /// <summary>
    /// Names the folder the configs are loaded from.
    /// </summary>
    public interface IConfigUtility
    {
        string DataPath { get; }
    }
}
