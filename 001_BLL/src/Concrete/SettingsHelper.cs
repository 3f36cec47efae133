/*
 * Keeps the current user's settings and loads and saves them through storage helpers resolved from
 * the IoC container. Settings loads on first access and is cached in _settings until
 * ClearUserSettings resets it, so the next access reads the file again for whoever is then the
 * current user. The settings file holds one entry per username; saving reads the whole list, swaps
 * in the cached entry and writes the list back. Service settings come from an HTTP GET to a
 * configured URI and are cached on success. The decorator passes properties through and traces the
 * method calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Reflection;
using Autofac;
using Common.Concrete;
using Common.Extensions;
using Common.Models.Call;
using Common.Models.Settings;
using Common.Models.User;
using BLL.Abstract;
using RestSharp;
using static Newtonsoft.Json.JsonConvert;
using System.Configuration;
using NLog;

namespace BLL.Concrete
{
    public class SettingsHelper : ISettingsHelper
    {
        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Cache behind Settings; null means not yet loaded or cleared, and a load that returns
        /// null leaves it null, so the next access tries again.
        /// </summary>
        private UserSettingsModel _settings;
        /// <summary>
        /// Set by GetServiceSettings on a 200 reply or through the setter; otherwise it keeps its
        /// last value.
        /// </summary>
        private ServiceSettingsModel _serviceSettings;

        public ServiceSettingsModel ServiceSettings
        {
            get { return _serviceSettings; }
            set { _serviceSettings = value; }
        }
        public UserSettingsModel Settings => _settings ?? (_settings = GetUserSettingsFromFile());

        /// <summary>
        /// These three fall back to a new empty model when Settings is null, for example before
        /// login; the fallback is a fresh instance on each access, so changes made to it are not
        /// kept.
        /// </summary>
        public SIPSettingsModel SIPSettings => Settings?.SIPSettings ?? new SIPSettingsModel();

        public ObservableCollection<CallFilterModel> CallFilters => Settings?.CallFilterList ?? new ObservableCollection<CallFilterModel>();

        public CallHistorySettingsModel CallHistorySettings => Settings?.CallHistorySettings ?? new CallHistorySettingsModel();

        public UserModel GetUserFromFile()
        {
            return IoC.Instance.Resolve<IFileStorageHelper>().ReadData<UserModel>(AppSettings.UserFileName);
        }

        public void UpdateUserInFile(UserModel user)
        {
            // A null user returns without writing, so the stored user file keeps its previous
            // content.
            if (user == null)
            {
                return;
            }

            using (var scope = IoC.Instance.BeginLifetimeScope())
            {
                scope.Resolve<IFileStorageHelper>().WriteData(AppSettings.UserFileName, user);

            }
        }

        public void ClearUserSettings()
        {
            _settings = null;
        }

        /// <summary>
        /// Returns null when no user is set; otherwise asks the API for the "sip_domain" custom
        /// value for the user's plan and blocks on the task until the reply arrives.
        /// </summary>
        public string GetSIPDomain()
        {
            if (CurrentUser.UserModel == null)
            {
                return null;
            }

            using (var scope = IoC.Instance.BeginLifetimeScope())
            {
                return scope.Resolve<ApiClient>().GetCustomsGetAsync("sip_domain", CurrentUser.UserModel?.Plan).Result.Value;
            }
        }

        public void SetUserSettings(UserSettingsStorageModel userSettings)
        {
            // Writes to the same protected storage file that GetUserSettings reads, so the two
            // form a round trip.
            IoC.Instance.Resolve<IIsolatedStorageHelper>().WriteProtected(AppSettings.UserSettingsFileName, userSettings);
        }

        public UserSettingsStorageModel GetUserSettings()
        {
            return IoC.Instance.Resolve<IIsolatedStorageHelper>().ReadProtected<UserSettingsStorageModel>(AppSettings.UserSettingsFileName);
        }

        /// <summary>
        /// Any exception while loading gives null, while a loaded model with no window settings
        /// gives a new default. If Settings is null, the member access throws and is caught, so
        /// that case also returns null.
        /// </summary>
        public WindowSettingsModel GetWindowSettings()
        {
            try
            {
                return Settings.WindowSettings ?? new WindowSettingsModel();
            }
            catch (Exception e)
            {
                Log.Error(e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns null when no one is logged in or on any error. When the file read yields null,
        /// it returns the initial settings without the layout-default step below.
        /// </summary>
        public UserSettingsModel GetUserSettingsFromFile()
        {
            try
            {
                if (CurrentUser.IsLoggedIn == false)
                {
                    return null;
                }

                var settings = IoC.Instance.Resolve<IFileStorageHelper>().ReadData<IEnumerable<UserSettingsModel>>(
                    AppSettings.AppSettingsFileName);
                if (settings == null)
                {
                    return UserSettingsModel.GetInitialSettings();
                }

                // Entries are matched on UserName, the name they are saved under; an unknown user gets a blank model, which
                // still needs default layouts.
                var userSettings =
                    settings.FirstOrDefault(x => x.Username == CurrentUser.UserModel.UserName) ??
                    new UserSettingsModel();

                // A matched user with an empty layout list also gets defaults here, so an entry
                // saved with zero layouts comes back with the default set.
                if (userSettings.LayoutSettings.LayoutSettingsList.Any() == false)
                {
                    userSettings.LayoutSettings = userSettings.LayoutSettings.GetDefaultSettings();
                }

                return userSettings;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// A null read counts as an empty list, so the first save writes a file holding only the
        /// current entry. Errors are logged and not rethrown.
        /// </summary>
        public void SaveUserAppSettingsToFile()
        {
            try
            {
                var settings = IoC.Instance.Resolve<IFileStorageHelper>().ReadData<IEnumerable<UserSettingsModel>>(AppSettings.AppSettingsFileName);
                SaveUserAppSettingsToFile(settings ?? Enumerable.Empty<UserSettingsModel>());
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Drops entries whose username equals the cached one and appends the cached settings. For
        /// example, entries A and B saved while B is current become A followed by the new B. A null
        /// Settings throws here, and the public overload logs it.
        /// </summary>
        protected virtual void SaveUserAppSettingsToFile(IEnumerable<UserSettingsModel> settings)
        {
             using (var scope = IoC.Instance.BeginLifetimeScope())
             {
                Settings.LayoutSettings.LayoutSettingsList.Any();
                // ToArray runs the filter now, so the list is complete before WriteData receives
                // it.
                settings = settings.Where(x => x.Username != Settings.Username).Concat(new[] { Settings }).ToArray();
                scope.Resolve<IFileStorageHelper>().WriteData(AppSettings.AppSettingsFileName, settings);
             }
        }

        /// <summary>
        /// A missing URI setting throws inside the try and gives null. A reply other than 200 also
        /// gives null without logging, and leaves the cached service settings unchanged.
        /// </summary>
        public ServiceSettingsModel GetServiceSettings()
        {
            try
            {
                var client = new RestClient(new Uri(ConfigurationManager.AppSettings["ClientSettingsProvider.ServiceUri"]));
                var request = new RestRequest(Method.GET);
                var response = client.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return _serviceSettings = DeserializeObject<ServiceSettingsModel>(response.Content);
                }
                return null;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// The four-part version of the assembly that contains this class.
        /// </summary>
        public string CurrentVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    /// <summary>
    /// Properties pass straight through without tracing. Each method traces before and after
    /// delegating, except GetSIPDomain, which traces only before.
    /// </summary>
    internal class SettingsHelperLogDecorator : BaseLogDecorator<ISettingsHelper>, ISettingsHelper
    {
        public SettingsHelperLogDecorator(ISettingsHelper instance) : base(instance)
        {
        }

        public ServiceSettingsModel ServiceSettings => Instance.ServiceSettings;

        public UserSettingsModel Settings => Instance.Settings;

        public SIPSettingsModel SIPSettings => Instance.SIPSettings;

        public CallHistorySettingsModel CallHistorySettings => Instance.CallHistorySettings;

        public ObservableCollection<CallFilterModel> CallFilters => Instance.CallFilters;

        public string CurrentVersion => Instance.CurrentVersion;

        public UserSettingsStorageModel GetUserSettings()
        {
            Logger.Trace($"Invoking {nameof(GetUserSettings)} without argument");
            var result = Instance.GetUserSettings();
            Logger.Trace($"Invoked {nameof(GetUserSettings)} '{result.ToArgument()}'");
            return result;
        }

        public WindowSettingsModel GetWindowSettings()
        {
            Logger.Trace($"Invoking {nameof(GetWindowSettings)} without argument");
            var result = Instance.GetWindowSettings();
            Logger.Trace($"Invoked {nameof(GetWindowSettings)} '{result.ToArgument()}'");
            return result;
        }

        public void SaveUserAppSettingsToFile()
        {
            Logger.Trace($"Invoking {nameof(SaveUserAppSettingsToFile)} without argument");
            Instance.SaveUserAppSettingsToFile();
            Logger.Trace($"Invoked {nameof(SaveUserAppSettingsToFile)}");
        }

        public UserSettingsModel GetUserSettingsFromFile()
        {
            Logger.Trace($"Invoking {nameof(GetUserSettingsFromFile)} without argument");
            var result = Instance.GetUserSettingsFromFile();
            Logger.Trace($"Invoked {nameof(GetUserSettingsFromFile)} '{result.ToArgument()}'");
            return result;
        }

        public void SetUserSettings(UserSettingsStorageModel userSettings)
        {
            Logger.Trace($"Invoking {nameof(SetUserSettings)} with userSettings:'{userSettings.ToArgument()}'");
            Instance.SetUserSettings(userSettings);
            Logger.Trace($"Invoked {nameof(SetUserSettings)}");
        }

        public UserModel GetUserFromFile()
        {
            Logger.Trace($"Invoking {nameof(GetUserFromFile)} without argument");
            var result = Instance.GetUserFromFile();
            Logger.Trace($"Invoked {nameof(GetUserFromFile)} '{result.ToArgument()}'");
            return result;
        }

        public void UpdateUserInFile(UserModel user)
        {
            Logger.Trace($"Invoking {nameof(UpdateUserInFile)} without argument");
            Instance.UpdateUserInFile(user);
            Logger.Trace($"Invoked {nameof(UpdateUserInFile)}");
        }

        public void ClearUserSettings()
        {
            Logger.Trace("Clearing user settings");
            Instance.ClearUserSettings();
            Logger.Trace("User settings has been cleared");
        }

        public string GetSIPDomain()
        {
            Logger.Trace("Get SIP domain");
            return Instance.GetSIPDomain();
        }

        public ServiceSettingsModel GetServiceSettings()
        {
            Logger.Trace($"Invoking {nameof(GetServiceSettings)} without arguments");
            var result = Instance.GetServiceSettings();
            Logger.Trace($"Invoked {nameof(GetServiceSettings)} '{result.ToArgument()}'");
            return result;
        }
    }
}
