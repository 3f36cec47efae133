/*
 * Checks the settings migration SettingsMigration_1483933748, run through
 * ISettingsMigrationHelper. An app settings file in the old shape keeps colours in a separate
 * ColorSettings map and layouts in a dictionary keyed by panel name. The migration must rewrite it
 * into UserSettingsModel entries whose layout list carries each panel's colour. A file already in
 * the new shape must come out unchanged, even after repeated runs, and a missing file must not be
 * created. The constructor deletes any existing settings file, so each test starts with no file.
 */
using System.IO;
using System.Linq;
using Autofac;
using BLL.Abstract;
using BLL.Concrete;
using Common.Concrete;
using Common.Enums;
using Common.Models.Settings;
using Ozeki.Network;
using Xunit;

namespace Tests
{
    public class SettingsMigrationTests
    {
        /// <summary>
        /// One user in the old format: layout heights are strings such as Auto or 200, IVRs has no
        /// colour entry, and the SIP settings hold one registered phone line.
        /// </summary>
        private const string OldSettings = @"[{
            ""Username"": ""ann"",
            ""CallFilterList"": [{ ""FeatureCode"": ""*21"" }],
            ""WindowSettings"": { ""Width"": 800, ""Height"": 600, ""Left"": 10, ""Top"": 20, ""IsMaximized"": true },
            ""ColorSettings"": { ""Colors"": { ""Calls"": ""#FF112233"", ""Queues"": ""#FF445566"" } },
            ""NotificationSettings"": { ""IsShowNotifications"": true, ""IsShowInfoNotifications"": false },
            ""LayoutSettings"": { ""LayoutSettingsList"": {
                ""Calls"": { ""IsPin"": true, ""IsVisible"": true, ""Height"": ""200"", ""Width"": 300 },
                ""Queues"": { ""IsPin"": false, ""IsVisible"": false, ""Height"": ""Auto"", ""Width"": 250 },
                ""IVRs"": { ""IsPin"": true, ""IsVisible"": true, ""Height"": ""100"", ""Width"": 200 } } },
            ""SIPSettings"": { ""AutoDetectNat"": false, ""NatTraversalMethod"": ""STUN"", ""STUNServerAddress"": ""stun.local"",
                ""RegisteredPhoneLines"": [{ ""UserName"": ""1001"", ""RegisterPassword"": ""pw"", ""DomainServerHost"": ""pbx.local"", ""DomainServerPort"": 5060 }] },
            ""CallHistorySettings"": { ""DefaultSortColumnName"": ""Start"" },
            ""IsMoveListenedVoicemails"": true
        }]";

        /// <summary>
        /// Reads and writes settings by file name; GetFilePath gives the full path, which the tests
        /// use to check the file directly.
        /// </summary>
        private readonly IFileStorageHelper _storage;

        public SettingsMigrationTests()
        {
            IoC.Initialize(new Bll_IoCModule());
            _storage = IoC.Instance.Resolve<IFileStorageHelper>();
            if (File.Exists(_storage.GetFilePath(AppSettings.AppSettingsFileName)))
            {
                File.Delete(_storage.GetFilePath(AppSettings.AppSettingsFileName));
            }
        }

        private void Migrate()
        {
            // Only this one migration is passed, so these tests cover it alone.
            IoC.Instance.Resolve<ISettingsMigrationHelper>().Migrate(new SettingsMigration[] { new SettingsMigration_1483933748() });
        }

        [Fact]
        public void OldFileBecomesNewFormat()
        {
            _storage.WriteData(AppSettings.AppSettingsFileName, OldSettings);

            Migrate();

            // Single proves that one old entry becomes exactly one new-format entry.
            var settings = _storage.ReadData<UserSettingsModel[]>(AppSettings.AppSettingsFileName).Single();
            Assert.Equal("ann", settings.Username);
            Assert.Equal("*21", settings.CallFilterList.Single().FeatureCode);
            Assert.Equal(new int?[] { 800, 600, 10, 20 }, new[] { settings.WindowSettings.Width, settings.WindowSettings.Height, settings.WindowSettings.Left, settings.WindowSettings.Top });
            Assert.True(settings.WindowSettings.IsMaximized);
            Assert.False(settings.NotificationSettings.IsShowInfoNotifications);
            Assert.Equal("stun.local", settings.SIPSettings.STUNServerAddress);
            Assert.Equal(NatTraversalMethod.STUN, settings.SIPSettings.NatTraversalMethod);
            Assert.Equal(5060, settings.SIPSettings.RegisteredPhoneLines.Single().DomainServerPort);
            Assert.Equal("Start", settings.CallHistorySettings.DefaultSortColumnName);
            // The Calls panel takes IsPin, IsVisible, Height and Width from its old layout entry,
            // and its Color from the ColorSettings entry with the same name.
            var calls = settings.LayoutSettings.LayoutSettingsList.Single(x => x.Type == ControlPanelElement.Calls);
            Assert.Equal(new object[] { true, true, "200", 300, "#FF112233" }, new object[] { calls.IsPin, calls.IsVisible, calls.Height, calls.Width, calls.Color });
            Assert.Equal("#FF445566", settings.LayoutSettings.LayoutSettingsList.Single(x => x.Type == ControlPanelElement.Queues).Color);
            // A panel with no saved colour is migrated with none, and the panel shows the default.
            Assert.Null(settings.LayoutSettings.LayoutSettingsList.Single(x => x.Type == ControlPanelElement.IVRs).Color);
        }

        [Fact]
        public void NewFileIsLeftAsItIsAlsoOnASecondRun()
        {
            _storage.WriteData(AppSettings.AppSettingsFileName, OldSettings);
            Migrate();
            // The untyped content read after the first run is the baseline that the second run
            // must leave unchanged.
            var migrated = _storage.ReadData(AppSettings.AppSettingsFileName);

            Migrate();

            Assert.Equal(migrated, _storage.ReadData(AppSettings.AppSettingsFileName));
            // A file written from GetInitialSettings is the other new-format case, and it too must
            // survive a run unchanged.
            _storage.WriteData(AppSettings.AppSettingsFileName, new[] { UserSettingsModel.GetInitialSettings() });
            var initial = _storage.ReadData(AppSettings.AppSettingsFileName);
            Migrate();
            Assert.Equal(initial, _storage.ReadData(AppSettings.AppSettingsFileName));
        }

        [Fact]
        public void MissingFileIsLeftAlone()
        {
            Migrate();

            // With no file present, the migration must not create one.
            Assert.False(File.Exists(_storage.GetFilePath(AppSettings.AppSettingsFileName)));
        }
    }
}
