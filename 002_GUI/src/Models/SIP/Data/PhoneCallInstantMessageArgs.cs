/*
 * Event data pairing a phone call with an instant message; both are set in the constructor and
 * have private setters.
 */
using System;
using Ozeki.VoIP;

namespace GUI.Models.SIP.Data
{
    public class PhoneCallInstantMessageArgs : EventArgs
    {
        public PhoneCallInstantMessageArgs(IPhoneCall phoneCall, InstantMessage message)
        {
            PhoneCall = phoneCall;
            Message = message;
        }

        public IPhoneCall PhoneCall { get; private set; }

        public InstantMessage Message { get; private set; }
    }
}
