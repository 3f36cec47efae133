/*
 * Holds one log record: its time, severity level, numeric index and message text.
 */
using System;
using Ozeki.Common;

namespace GUI.Models.SIP
{
    public class LogEntry
    {

        public DateTime DateTime { get; set; }
        public LogLevel LogLevel { get; set; }
        public int Index { get; set; }
        public string Message { get; set; }
    }
}
