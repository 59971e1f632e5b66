/*
 * Declares the application's stored settings, most as a getter with a matching setter. The
 * connection type read here is what IConnectionService refers to as the application configuration.
 */
using Application.Core.Domain.Connection;

namespace Application.Core.Services
{
    /// <summary>
    /// The application's own settings: connection, stored codes, OSM login and skipped version.
    /// </summary>
    public interface IAppConfigurationService
    {
        string GetSkipVersion();
        void SetSkipVersion(string number);
        string GetConnectionName();
        string GetInformationConnectionName();
        string GetAdminCode();
        void SetAdminCode(string code);
        /// <summary>
        /// Service or installer codes are kept per device serial number, so reading one back needs
        /// the same serialNumber.
        /// </summary>
        void SetServiceOrInstallerCode(uint serialNumber, string code);
        string GetServiceOrInstallerCode(uint serialNumber);
        void SaveConfiguration();
        object GetConfiguration();
        string GetOsmSerial();
        string GetOsmPassword();
        string GetOsmDeviceCode();
        OsmDeviceType GetOsmDeviceType();
        void SetDependent();
        ConnectionType GetConnectionType();
    }
}
