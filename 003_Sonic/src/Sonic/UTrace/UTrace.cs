using System;
using System.Diagnostics;

namespace Sonic.UTrace
{
    /// <summary>
    /// Trace output shared by the framework and the plug-ins, written to System.Diagnostics.Trace.
    /// </summary>
    public class UTrace
    {
        private static UTrace _TraceOut = new UTrace();

        public static UTrace TraceOut
        {
            get { return _TraceOut; }
        }

        public void Error(Exception e)
        {
            Trace.TraceError(e.ToString());
        }

        public void Error(string format, params object[] args)
        {
            Trace.TraceError(format, args);
        }

        public void Info(string message)
        {
            Trace.TraceInformation(message);
        }
    }
}
