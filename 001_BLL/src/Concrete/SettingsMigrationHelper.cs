/*
 * Runs, in array order, each supplied settings migration whose ShouldMigrate check passes.
 */
namespace BLL.Concrete
{
    using Abstract;
    using System.Linq;

    internal class SettingsMigrationHelper : ISettingsMigrationHelper
    {
        #region Methods

        /// <summary/>
        public void Migrate(SettingsMigration[] migrations)
        {
            // Where is lazy, so each check runs just before its migration and sees changes made by
            // earlier ones.
            foreach (var migration in migrations.Where(migration => migration.ShouldMigrate()))
            {
                migration.Migrate();
            }
        }

        #endregion //Methods
    }
}
