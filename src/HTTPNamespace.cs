/*
 * Installer component that reserves a fixed HTTP.sys URL namespace, grants the built-in Users
 * group execute rights on it, and removes that reservation on rollback or uninstall. The
 * constructor starts the trace log and a global exception handler, then creates the HttpApi
 * manager that the three installer overrides share. Install traces a failure and rethrows it.
 * Rollback and Uninstall only trace failures or drop them.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using HttpNamespaceManager.Lib;
using HttpNamespaceManager.Lib.AccessControl;
using Lorvator.Logging;

namespace HTTPNamespaceCA
{
    [RunInstaller(true)]
    public class HTTPNamespace : Installer
    {
        /// <summary>
        /// The + host is the HTTP.sys strong wildcard, so the reservation covers every host name on
        /// port 8778 under this path. Install, Rollback and Uninstall all act on this one URL.
        /// </summary>
        const string url = @"http://+:8778/Lorvator.Services/LorvatorService/";
        HttpApi nsManager;
        #region Constructor
        IContainer components;
        /// <summary>
        /// Any failure here is only traced, so construction itself never throws.
        /// </summary>
        public HTTPNamespace()
        {
            try
            {
                Lorvator.Logging.Trace.CreateLogFileNameInCommonAppData("Installer - HTTPNamespace", 10, false, false);
                UnhandledExceptionManager.SetGlobalExceptionHandler();
                nsManager = new HttpApi();
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Lorvator.Logging.Trace.WriteLine(ex.ToString());
            }
        }
        #endregion
        #region Installation Methods
        /// <summary>
        /// Builds a security descriptor whose DACL holds one allow entry with generic execute for
        /// the built-in Users group. It then replaces any existing reservation for the URL with
        /// that descriptor.
        /// </summary>
        public override void Install(IDictionary stateSaver)
        {
            try
            {
                base.Install(stateSaver);
                SecurityDescriptor sd = new SecurityDescriptor();
                sd.DACL = new AccessControlList();
                SecurityIdentity builtinUsers = SecurityIdentity.SecurityIdentityFromWellKnownSid(WELL_KNOWN_SID_TYPE.WinBuiltinUsersSid);
                AccessControlEntry ace = new AccessControlEntry(builtinUsers);
                ace.AceType = AceType.AccessAllowed;
                sd.DACL.Add(ace);
                ace.Add(AceRights.GenericExecute);
                // Removing first lets a repeated install replace an earlier reservation. A failure
                // whose message contains "specified" is not traced, other failures are traced, and
                // in both cases installation goes on.
                try
                {
                    nsManager.RemoveHttpHamespaceAcl(url);
                }
                catch (Exception ex)
                {
                    if (!ex.Message.Contains("specified"))
                    {
                        System.Diagnostics.Trace.WriteLine(ex.ToString());
                    }
                }
                nsManager.SetHttpNamespaceAcl(url, sd);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                // Rethrowing lets the installer framework fail the install and start rollback.
                throw;
            }
        }
        /// <summary>
        /// Errors here are traced or dropped but never rethrown, so rollback finishes even when no
        /// reservation exists. Uninstall below follows the same rule.
        /// </summary>
        public override void Rollback(IDictionary savedState)
        {
            try
            {
                base.Rollback(savedState);
                nsManager.RemoveHttpHamespaceAcl(url);
            }
            catch (Exception ex)
            {
                if (!ex.Message.Contains("specified"))
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }
            }
        }
        public override void Uninstall(IDictionary savedState)
        {
            try
            {
                base.Uninstall(savedState);
                nsManager.RemoveHttpHamespaceAcl(url);
            }
            catch (Exception ex)
            {
                if (!ex.Message.Contains("specified"))
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }
            }
        }
        /// <summary>
        /// The container is disposed only on an explicit Dispose call, not during finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing); 
        } 

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
