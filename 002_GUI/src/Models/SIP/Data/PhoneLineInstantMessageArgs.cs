/*
 * Event data pairing a phone line with an instant message; both are set in the constructor and
 * have private setters.
 */
using System;
using Ozeki.VoIP;

namespace GUI.Models.SIP.Data
{
    public class PhoneLineInstantMessageArgs : EventArgs
    {
        public PhoneLineInstantMessageArgs(IPhoneLine phoneLine, InstantMessage message)
        {
            PhoneLine = phoneLine;
            Message = message;
        }

        public IPhoneLine PhoneLine { get; private set; }

        public InstantMessage Message { get; private set; }
    }
}
