using System;
using System.Diagnostics;

namespace Common.Support
{
    /// <summary>Records errors on the trace listeners and on the standard error stream.</summary>
    public class LogTracking
    {
        public void save2log(string message, EventLogEntryType type, Exception ex)
        {
            string text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "] " + message
                + (ex == null ? string.Empty : Environment.NewLine + ex);
            Trace.WriteLine(text);
            Console.Error.WriteLine(text);
        }
    }
}
