/*
 * Compares call models by CallId alone, so two null CallIds match and a null CallId hashes the
 * same as an empty one.
 */
using System.Collections.Generic;
using Common.Models.Call;

namespace GUI.Comparers
{
    internal class CallModelEqualityComparer : IEqualityComparer<CallModel>
    {
        public bool Equals(CallModel x, CallModel y)
        {
            return string.Equals(x?.CallId, y?.CallId);
        }

        public int GetHashCode(CallModel obj)
        {
            return (obj.CallId ?? "").GetHashCode();
        }
    }
}
