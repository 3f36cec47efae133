/*
 * Event data pairing a phone line with a message summary; both are set in the constructor and have
 * private setters.
 */
using System;
using Ozeki.VoIP;

namespace GUI.Models.SIP.Data
{
    public class MessageSummaryArgs : EventArgs
    {
        public MessageSummaryArgs(IPhoneLine phoneLine, MessageSummary messageSummary)
        {
            PhoneLine = phoneLine;
            MessageSummary = messageSummary;
        }

        public IPhoneLine PhoneLine { get; private set; }

        public MessageSummary MessageSummary { get; private set; }
    }
}
