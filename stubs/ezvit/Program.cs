/*
 * Stand-in for ezvit.exe, the reporting program the station launches, which cannot be had here.
 * Writes one line with its arguments to ezvit.log beside itself and to the console, then exits.
 */
using System;
using System.IO;

namespace ezvit
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string line = DateTime.Now.ToString("s") + " ezvit ran: " + string.Join(" ", args);
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ezvit.log"), line + Environment.NewLine);
            Console.WriteLine(line);
            return 0;
        }
    }
}
