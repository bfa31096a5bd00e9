using System.Net.NetworkInformation;

namespace lanneren.Drive
{
    public static class MachineHelper
    {
        /// <summary>
        /// Fully qualified name of this computer (host.domain, or the host name alone outside a
        /// domain): the server records it as the computer that holds a lock.
        /// </summary>
        public static string FQDN
        {
            get
            {
                var properties = IPGlobalProperties.GetIPGlobalProperties();
                string domain = properties.DomainName, host = properties.HostName;
                return string.IsNullOrEmpty(domain) || host.EndsWith("." + domain) || domain == "(none)" ? host : host + "." + domain;
            }
        }
    }
}
