/*
 * Checks how ISettingsHelper stores data for each user: the saved login in isolated storage, the
 * user record, and the app settings file that holds one entry per user. Each test rebuilds the
 * container, deletes the AppSettings.FilePath folder and sets user ann in the static CurrentUser,
 * which Dispose clears. Parallel test runs are switched off for the whole assembly, because these
 * tests and the others share CurrentUser, the container and files on disk.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Autofac;
using BLL.Abstract;
using BLL.Concrete;
using Common.Concrete;
using Common.Models.Settings;
using Common.Models.User;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SettingsStorageTests : IDisposable
    {
        private readonly ISettingsHelper _settingsHelper;

        public SettingsStorageTests()
        {
            IoC.Initialize(new Bll_IoCModule());
            _settingsHelper = IoC.Instance.Resolve<ISettingsHelper>();
            if (Directory.Exists(AppSettings.FilePath))
            {
                Directory.Delete(AppSettings.FilePath, true);
            }
            CurrentUser.UserModel = new UserModel { UserName = "ann", AuthUserName = "ann" };
            CurrentUser.IsLoggedIn = true;
        }

        public void Dispose()
        {
            CurrentUser.UserModel = null;
            CurrentUser.IsLoggedIn = false;
        }

        [Fact]
        public void SavedLoginRoundTripsAndIsNullWhenNothingIsSaved()
        {
            // The saved login sits in user-scoped isolated storage rather than under
            // AppSettings.FilePath. Each user store is searched and the file deleted, so the first
            // read must return null.
            var stores = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.User);
            while (stores.MoveNext())
            {
                var store = (IsolatedStorageFile) stores.Current;
                if (store.FileExists(AppSettings.UserSettingsFileName))
                {
                    store.DeleteFile(AppSettings.UserSettingsFileName);
                }
            }
            Assert.Null(_settingsHelper.GetUserSettings());

            var saved = new UserSettingsStorageModel
            {
                ServerUrl = "http://localhost:1/", ServerName = "Local", UserName = "ann", Password = "secret",
                LastDateTime = new DateTime(2026, 12, 1, 10, 30, 0)
            };
            // A save followed by a read must return every field, including the password and
            // LastDateTime.
            _settingsHelper.SetUserSettings(saved);

            var read = _settingsHelper.GetUserSettings();

            Assert.Equal(new[] { saved.ServerUrl, saved.ServerName, saved.UserName, saved.Password },
                new[] { read.ServerUrl, read.ServerName, read.UserName, read.Password });
            Assert.Equal(saved.LastDateTime, read.LastDateTime);
        }

        [Fact]
        public void UserRecordRoundTrips()
        {
            _settingsHelper.UpdateUserInFile(new UserModel { Id = 7, UserName = "ann", AuthUserName = "ann", Role = 1 });

            var user = _settingsHelper.GetUserFromFile();

            Assert.Equal(7, user.Id);
            Assert.Equal("ann", user.AuthUserName);
            Assert.Equal(1, user.Role);
        }

        [Fact]
        public void NoSettingsFileGivesInitialSettingsWithDefaultLayouts()
        {
            // Deleting the folder leaves no settings file, so the helper falls back to initial
            // settings with the same panel layouts in the same order.
            var settings = _settingsHelper.GetUserSettingsFromFile();

            Assert.Equal(UserSettingsModel.GetInitialSettings().LayoutSettings.LayoutSettingsList.Select(x => x.Type),
                settings.LayoutSettings.LayoutSettingsList.Select(x => x.Type));
            Assert.NotEmpty(settings.LayoutSettings.LayoutSettingsList);
        }

        [Fact]
        public void SavingKeepsOtherUsersAndIsFoundAgainAfterRestart()
        {
            var storage = IoC.Instance.Resolve<IFileStorageHelper>();
            // Two entries are written first, with bob at the front. Saving for ann must replace
            // only her entry and keep the order of the list.
            storage.WriteData(AppSettings.AppSettingsFileName, new[]
            {
                new UserSettingsModel { Username = "bob", SkippedVersion = "1.0" },
                new UserSettingsModel { Username = "ann", SkippedVersion = "old" }
            });
            // The auth name differs from the shown name: the entry is keyed by one of them throughout.
            CurrentUser.UserModel = new UserModel { UserName = "ann", AuthUserName = "ann@pbx" };
            var settings = _settingsHelper.Settings;
            settings.Username = CurrentUser.UserModel.UserName;
            settings.SkippedVersion = "2.0";
            _settingsHelper.SaveUserAppSettingsToFile();

            // A second resolve followed by ClearUserSettings acts as a restart. Settings must then
            // find ann's saved SkippedVersion together with a non-empty layout list.
            var restarted = IoC.Instance.Resolve<ISettingsHelper>();
            restarted.ClearUserSettings();
            var all = storage.ReadData<UserSettingsModel[]>(AppSettings.AppSettingsFileName);

            Assert.Equal(new[] { "bob", "ann" }, all.Select(x => x.Username));
            Assert.Equal("1.0", all[0].SkippedVersion);
            Assert.Equal("2.0", restarted.Settings.SkippedVersion);
            Assert.NotEmpty(restarted.Settings.LayoutSettings.LayoutSettingsList);
        }
    }
}
