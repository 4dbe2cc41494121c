/*
 * Sends each exception that no code catches through Trace.WriteLine to the configured listeners.
 */
using System;

namespace Lorvator.Logging
{
    public static class UnhandledExceptionManager
    {
        public static void SetGlobalExceptionHandler()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Trace.WriteLine(e.ExceptionObject.ToString());
        }
    }
}
