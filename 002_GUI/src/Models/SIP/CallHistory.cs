using System.Collections.Generic;
using GUI.Models.SIP.Data;
using Ozeki.VoIP;

namespace GUI.Models.SIP
{
    /// <summary>
    /// Holds past calls for display; null arguments are ignored, not rejected.
    /// </summary>
    public class CallHistory
    {
        public ObservableList<CallHistoryInfo> List { get; private set; }

        public CallHistory()
        {
            List = new ObservableList<CallHistoryInfo>();
        }

        public void Add(CallHistoryInfo callInfo)
        {
            if (callInfo == null)
            {
                return;
            }
            List.Add(callInfo);
        }

        /// <summary>
        /// The call is turned into a fresh CallHistoryInfo before it is stored.
        /// </summary>
        public void Add(IPhoneCall call)
        {
            if (call == null)
            {
                return;
            }
            var item = call.ToPhoneCallInfo();
            List.Add(item);
        }

        public void Remove(CallHistoryInfo callInfo)
        {
            if (callInfo == null)
            {
                return;
            }
            List.Remove(callInfo);
        }

        public void Remove(IPhoneCall call)
        {
            if (call == null)
            {
                return;
            }
            // A new object is built here, so removal only succeeds if CallHistoryInfo equality
            // matches by value rather than by reference.
            var item = call.ToPhoneCallInfo();

            List.Remove(item);
        }

        public void Clear()
        {
            List.Clear();
        }
    }
}
