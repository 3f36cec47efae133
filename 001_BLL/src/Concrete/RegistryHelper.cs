/*
 * Stores and reads string values under a subkey of HKEY_LOCAL_MACHINE\Software named by the
 * AppName app setting. The decorator wraps any IRegistryHelper and traces each call's input and
 * result around the delegated call.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using BLL.Abstract;
using System.Configuration;
using Common.Extensions;

namespace BLL.Concrete
{
    public class RegistryHelper : IRegistryHelper
    {
        public void WriteToRegistry(KeyValuePair<string, string> item)
        {
            // Opened writable because the AppName subkey may need to be created beneath it.
            var registryKey = Registry.LocalMachine.OpenSubKey("Software", true);
            if (registryKey.OpenSubKey(ConfigurationManager.AppSettings["AppName"], true) == null)
            {
                registryKey.CreateSubKey(ConfigurationManager.AppSettings["AppName"]);
            }
            // Reopened writable after the create, because SetValue needs a handle that allows
            // writing.
            registryKey = registryKey.OpenSubKey(ConfigurationManager.AppSettings["AppName"], true);
            registryKey.SetValue(item.Key, item.Value);
        }

        public string ReadFromRegistry(string registryKey)
        {
            var key = Registry.LocalMachine.OpenSubKey("Software");
            // A missing application subkey returns null instead of throwing, the same result as a
            // missing value below.
            if (key.OpenSubKey(ConfigurationManager.AppSettings["AppName"]) == null)
            {
                return null;
            }
            key = key.OpenSubKey(ConfigurationManager.AppSettings["AppName"]);
            // GetValue yields null for an absent name and ?. passes that on, so both missing cases
            // return null; other value kinds become text through ToString.
            return key.GetValue(registryKey)?.ToString();

        }
    }

    internal class RegistryHelperLogDecorator : BaseLogDecorator<IRegistryHelper>, IRegistryHelper
    {
        public RegistryHelperLogDecorator(IRegistryHelper instance) : base(instance)
        {
        }

        public void WriteToRegistry(KeyValuePair<string, string> item)
        {
            Logger.Trace($"Invoking {nameof(WriteToRegistry)} with item:'{item}'");
            Instance.WriteToRegistry(item);
            Logger.Trace($"Invoked {nameof(WriteToRegistry)}");
        }

        public string ReadFromRegistry(string registryKey)
        {
            Logger.Trace($"Invoking {nameof(ReadFromRegistry)} with registryKey:'{registryKey}'");
            var result = Instance.ReadFromRegistry(registryKey);
            Logger.Trace($"Invoked {nameof(ReadFromRegistry)} '{result.ToArgument()}'");
            return result;
        }
    }
}
