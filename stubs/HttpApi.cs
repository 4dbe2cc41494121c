// Stand-in for the HttpNamespaceManager library's HttpApi and the Windows HTTP Server API: URL reservations
// are kept where Windows keeps them, in the registry.
using System.ComponentModel;
using HttpNamespaceManager.Lib.AccessControl;
using Microsoft.Win32;

namespace HttpNamespaceManager.Lib
{
    public class HttpApi
    {
        const string urlAclKey = @"SYSTEM\CurrentControlSet\Services\HTTP\Parameters\UrlAclInfo";

        public void SetHttpNamespaceAcl(string urlPrefix, SecurityDescriptor acl)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(urlAclKey))
            {
                if (key.GetValue(urlPrefix) != null)
                {
                    throw new Win32Exception(183); // ERROR_ALREADY_EXISTS
                }
                key.SetValue(urlPrefix, acl.ToString());
            }
        }

        public void RemoveHttpHamespaceAcl(string urlPrefix)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(urlAclKey))
            {
                if (key.GetValue(urlPrefix) == null)
                {
                    throw new Win32Exception(2); // ERROR_FILE_NOT_FOUND
                }
                key.DeleteValue(urlPrefix);
            }
        }
    }
}
