/*
 * Stores a string key/value pair and reads a value back by key.
 */
using System.Collections.Generic;

namespace BLL.Abstract
{
    public interface IRegistryHelper
    {
        void WriteToRegistry(KeyValuePair<string, string> item);
        string ReadFromRegistry(string registryKey);
    }
}
