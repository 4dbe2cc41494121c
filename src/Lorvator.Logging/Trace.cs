/*
 * Sets up process-wide tracing to a .log file under the common application data folder and relays
 * messages to System.Diagnostics.Trace, so every listener added there receives them. Call
 * CreateLogFileNameInCommonAppData before WriteLine, or messages reach only the listeners already
 * present.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Lorvator.Logging
{
    public static class Trace
    {
        public static void CreateLogFileNameInCommonAppData(string name, int maxSizeMB, bool dateInName, bool toConsole)
        {
            string folder = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lorvator", "Logs")).FullName;
            // With dateInName true the name gets a space and the local date as yyyy-MM-dd, so a
            // new file starts each day.
            string fileName = Path.Combine(folder, name + (dateInName ? " " + DateTime.Now.ToString("yyyy-MM-dd") : "") + ".log");
            // An oversized log is deleted, not rotated. For example, maxSizeMB 5 deletes a file
            // longer than 5,242,880 bytes, and the long factors keep the product from overflowing
            // int.
            if (File.Exists(fileName) && new FileInfo(fileName).Length > maxSizeMB * 1024L * 1024L)
            {
                File.Delete(fileName);
            }
            // The listener is named by its file path, so a repeated call for the same file adds no
            // second listener. The console listener is added only together with a new file
            // listener.
            if (System.Diagnostics.Trace.Listeners[fileName] == null)
            {
                System.Diagnostics.Trace.Listeners.Add(new TextWriterTraceListener(fileName, fileName));
                if (toConsole)
                {
                    System.Diagnostics.Trace.Listeners.Add(new ConsoleTraceListener());
                }
            }
            // With AutoFlush on, each message is written to the file as soon as it is traced.
            System.Diagnostics.Trace.AutoFlush = true;
        }

        public static void WriteLine(string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
