/*
 * Declares one migration step from OldVersion that turns an old state string into a new one.
 */
namespace FenbeVex.Core.Migration
{
    public interface IMigrationTask
    {
        int OldVersion { get; }

        string Migrate(string oldState);
    }
}
