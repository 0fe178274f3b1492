/*
 * Declares a factory that creates a migration manager.
 */
namespace FenbeVex.Core.Migration
{
    public interface IMigrationManagerFactory
    {
        IMigrationManager Create();
    }
}
