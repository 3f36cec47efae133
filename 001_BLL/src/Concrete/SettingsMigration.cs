namespace BLL.Concrete
{
    /// <summary>
    /// Settings migration.
    /// </summary>
    public abstract class SettingsMigration
    {
        #region Methods

        /// <summary>
        /// Validate migration and return migrate is need it or no.
        /// </summary>
        public virtual bool ShouldMigrate()
        {
            // The base class never asks to migrate; subclasses override this to opt in.
            return false;
        }

        /// <summary>
        /// Migrate.
        /// </summary>
        public virtual void Migrate()
        { }

        #endregion //Methods
    }
}
