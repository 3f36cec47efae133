/*
 * Applies any number of SettingsMigration steps, passed as a params array.
 */
using BLL.Concrete;

namespace BLL.Abstract
{
    public interface ISettingsMigrationHelper
    {
        void Migrate(params SettingsMigration[] migrations);
    }
}
