/*
 * Tests an HTTPNamespace installer's Install, Uninstall and Rollback. Each test reads the URL
 * reservation straight from the registry and compares the log length before and after, so a longer
 * log means the installer logged a failure.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace HTTPNamespaceCA.Tests
{
    // One class, so that the tests, which share the reservations and the log, run one after another.
    public class HTTPNamespaceTests
    {
        /// <summary>
        /// The common application data folder on Linux is /usr/share, plus the Lorvator/Logs
        /// subfolder.
        /// </summary>
        const string logFile = "/usr/share/Lorvator/Logs/Installer - HTTPNamespace.log";

        static object Reservation()
        {
            return Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\HTTP\Parameters\UrlAclInfo", "http://+:8778/Lorvator.Services/LorvatorService/", null);
        }

        static long LogLength()
        {
            // A missing log counts as length 0.
            return File.Exists(logFile) ? new FileInfo(logFile).Length : 0;
        }

        [Fact]
        public void InstallReservesUrlForBuiltinUsersAndSilentlyReplacesAnEarlierOne()
        {
            HTTPNamespace installer = new HTTPNamespace();
            long logLength = LogLength();
            installer.Install(new Hashtable());
            // The second Install meets an existing reservation, which the stub reports as error
            // 183. The test requires that reservation to be replaced without logging.
            installer.Install(new Hashtable());
            // This is SDDL that allows (A) generic execute (GX) to BUILTIN\Users, whose SID is
            // S-1-5-32-545.
            Assert.Equal("D:(A;;GX;;;S-1-5-32-545)", Reservation());
            Assert.Equal(logLength, LogLength());
        }

        [Fact]
        public void UninstallRemovesReservationAndLogsNothingWhenNoneIsLeft()
        {
            HTTPNamespace installer = new HTTPNamespace();
            long logLength = LogLength();
            installer.Install(new Hashtable());
            installer.Uninstall(new Hashtable());
            // The second Uninstall finds no reservation, which the stub reports as error 2, and it
            // must log nothing.
            installer.Uninstall(new Hashtable());
            Assert.Null(Reservation());
            Assert.Equal(logLength, LogLength());
        }

        [Fact]
        public void RollbackRemovesReservationThatInstallMade()
        {
            HTTPNamespace installer = new HTTPNamespace();
            // Rollback gets the same state dictionary that Install filled.
            Hashtable state = new Hashtable();
            installer.Install(state);
            installer.Rollback(state);
            Assert.Null(Reservation());
        }

        [Fact]
        public void TracedFailuresLandInTheLogThatTheConstructorSetUp()
        {
            new HTTPNamespace();
            string failure = Guid.NewGuid().ToString();
            // Trace here resolves to System.Diagnostics.Trace, so the message reaches whatever
            // listeners the constructor added.
            Trace.WriteLine(failure);
            Assert.Contains(failure, File.ReadAllText(logFile));
        }
    }
}
