using System.Diagnostics;

namespace MELVILIA.Config
{
    /// <summary>
    /// Trace output of the libraries, written to the registered trace listeners.
    /// </summary>
    public static class Logger
    {
        public static void LogTrace(string method, string s)
        {
            Trace.WriteLine(method + ": " + s);
        }
    }
}
