/*
 * Declares a single parameterless migration step for setting files.
 */
namespace JalneTia
{
    public interface IMigrationService
    {
        void MigrateSettingFiles();
    }
}
