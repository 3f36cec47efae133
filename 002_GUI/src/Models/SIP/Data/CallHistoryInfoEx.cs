using BLL.Concrete;
using Ozeki.VoIP;

namespace GUI.Models.SIP.Data
{
    public static class CallHistoryInfoEx
    {
        /// <summary>
        /// Records the call with the line's own SIP account address, in the line's transport type,
        /// as the local party.
        /// </summary>
        public static CallHistoryInfo ToPhoneCallInfo(this IPhoneCall call)
        {
            return new CallHistoryInfo(new DialInfo(call.PhoneLine.SIPAccount.AsSIPAddress(call.PhoneLine.Config.TransportType)), call.DialInfo, call.IsIncoming, call.CallState, call.ReasonOfState);
        }
    }
}
