/*
 * Declares a migrator that reports its current version and upgrades a state string.
 */
namespace FenbeVex.Core.Migration
{
    public interface IMigrationManager
    {
        int CurrentVersion { get; }

        string Migrate(string state);
    }
}
