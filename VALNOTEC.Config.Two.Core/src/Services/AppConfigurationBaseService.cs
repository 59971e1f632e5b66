using MvvmCross;
using System;
using System.Linq;
using Application.Core.Domain.Connection;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Models;
using MvvmCross.IoC;

namespace VALNOTEC.Config.Two.Core.Services
{
    /// <summary>
    /// Keeps connection codes and the loaded configuration in memory for the session.
    /// </summary>
    public abstract class AppConfigurationBaseService : IAppConfigurationService
    {
        protected uint _currentSerialNumber;
        protected string _currentCode;
        protected string _currentAdminCode;
        protected string _currentOsmPassword;
        protected string _currentOsmSerial;
        protected string _currentOsmDeviceCode;
        protected OsmDeviceType _currentOsmDeviceType;
        protected AppConfigurationBase _baseConfig;

        protected abstract void LoadConfiguration();

        public abstract string GetSkipVersion();

        public abstract void SetSkipVersion(string number);

        public abstract AppConfigurationBase GetBaseConfiguration();

        public abstract string GetConnectionName();

        public abstract string GetInformationConnectionName();

        public abstract void PrepareConfiguration();

        public AppConfigurationBaseService()
        {
            _currentOsmPassword = null; // default password is null
            _currentOsmSerial = null;
            _currentOsmDeviceCode = null;
        }

        public string GetAdminCode()
        {
            return _currentAdminCode;
        }

        public void SetAdminCode(string code)
        {
            _currentAdminCode = code;
        }

        public void SetServiceOrInstallerCode(uint serialNumber, string code)
        {
            _currentCode = code;
            _currentSerialNumber = serialNumber;
        }

        /// <summary>
        /// A code is only returned for the serial it was stored with; any other serial gets "0000".
        /// Serial 0 matches before any code is set and returns null.
        /// </summary>
        public string GetServiceOrInstallerCode(uint serialNumber)
        {
            if (serialNumber != _currentSerialNumber)
                return "0000";
            return _currentCode;
        }

        /// <summary>
        /// Derived classes extend this to persist. The base only prepares.
        /// </summary>
        public virtual void SaveConfiguration()
        {
            PrepareConfiguration();
        }

        /// <summary>
        /// The configuration is loaded lazily on first access.
        /// </summary>
        public object GetConfiguration()
        {
            if (_baseConfig == null)
                ResetConfiguration();
            return _baseConfig;
        }

        public string GetOsmSerial()
        {
            return _currentOsmSerial;
        }

        public void SetOsmSerial(string serialNumber)
        {
            _currentOsmSerial = serialNumber;
        }

        public string GetOsmPassword()
        {
            return _currentOsmPassword;
        }

        public void SetOsmPassword(string password)
        {
            _currentOsmPassword = password;
        }

        public string GetOsmDeviceCode()
        {
            return _currentOsmDeviceCode;
        }

        public void SetOsmDeviceCode(string code)
        {
            _currentOsmDeviceCode = code;
        }

        public OsmDeviceType GetOsmDeviceType()
        {
            return _currentOsmDeviceType;
        }

        public void SetOsmDeviceType(OsmDeviceType deviceType)
        {
            _currentOsmDeviceType = deviceType;
        }

        public void ResetConfiguration()
        {
            _baseConfig = GetBaseConfiguration();
        }

        public void SetDependent()
        {
            // Unlike GetConnectionType, this does not load the configuration first, so _baseConfig
            // must already be set. Other connection types register nothing.
            switch (_baseConfig.ConnectionType)
            {
                case Application.Core.Domain.Connection.ConnectionType.OsmServer:
                    Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IConnectionService, OsmConnectionService>();
                    break;
                case Application.Core.Domain.Connection.ConnectionType.SpProg:
                case Application.Core.Domain.Connection.ConnectionType.GdProg:
                case Application.Core.Domain.Connection.ConnectionType.MiniProg:
                case Application.Core.Domain.Connection.ConnectionType.LxProg:
                    Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IConnectionService, SnapConnectionService>();
                    break;
            }
        }

        public ConnectionType GetConnectionType()
        {
            if (_baseConfig == null)
                ResetConfiguration();

            return _baseConfig.ConnectionType;
        }

        public OsmDeviceConnection GetOsmConnectionParams()
        {
            // Also needs _baseConfig loaded. Returns null for any connection that is not OSM.
            if (_baseConfig.ConnectionType != Application.Core.Domain.Connection.ConnectionType.OsmServer)
                return null;

            // Throws if two connections share ConnectionId. When none matches, IP, Port and
            // AnalyzerName stay null.
            var osmConnnection = _baseConfig.OsmConnections.SingleOrDefault(e => e.Id.Equals(_baseConfig.ConnectionId));

            // Credentials come from the session fields, not from the stored connection.
            return new OsmDeviceConnection
            {
                ConnectionName = "name",
                DeviceType = _currentOsmDeviceType,
                OsmPassword = _currentOsmPassword,
                AccessCode = _currentOsmDeviceCode,
                SerialNumber = _currentOsmSerial,
                IP = osmConnnection?.IP,
                Port = osmConnnection?.Port,
                AnalyzerName = osmConnnection?.AnalyzerName
            };
        }

        public void SetOsmConnectionParams(OsmDeviceConnection osmDeviceConnection)
        {
        }
    }
}
