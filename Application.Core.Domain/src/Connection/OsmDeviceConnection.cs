using Application.Core.Utils.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Application.Core.Domain.Connection
{
    /// <summary>
    /// Settings for reaching one device. Both constructors leave every string non-null, and the
    /// default one sets them to empty.
    /// </summary>
    public class OsmDeviceConnection
    {
        public string ConnectionName { get; set; }
        public OsmDeviceType DeviceType { get; set; }
        public string SerialNumber { get; set; }
        public string KeyGPRS { get; set; }
        public string KeySMS { get; set; }
        public string AccessCode { get; set; }
        public string OsmPassword { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public string AnalyzerName { get; set; }

        /// <summary>
        /// Yields 0 when Port is empty, non-numeric or outside int range, because TryParse leaves
        /// the out value at zero on failure.
        /// </summary>
        public int PortInt
        {
            get
            {
                int.TryParse(this.Port, out var p);
                return p;
            }
        }

        public OsmDeviceConnection()
        {
            this.ConnectionName = "";
            this.IP = "";
            this.Port = "";
            this.AnalyzerName = "";

            DeviceType = OsmDeviceType.CP;
            SerialNumber = "";
            KeySMS = KeyGPRS = AccessCode = "";
            OsmPassword = "";
        }

        /// <summary>
        /// Copies field by field, so source must not be null. All fields are strings or enums, so the
        /// copy and the source share nothing mutable.
        /// </summary>
        public OsmDeviceConnection(OsmDeviceConnection source)
        {
            this.ConnectionName = source.ConnectionName;
            this.IP = source.IP;
            this.Port = source.Port;
            this.AnalyzerName = source.AnalyzerName;

            DeviceType = source.DeviceType;
            SerialNumber = source.SerialNumber;
            KeyGPRS = source.KeyGPRS;
            KeySMS = source.KeySMS;
            AccessCode = source.AccessCode;
            OsmPassword = source.OsmPassword;
        }
    } // end OsmDeviceConnection

    /// <summary>
    /// Values are character codes, e.g. Admin is '1', which is 49, so a received character can be
    /// cast straight to a member.
    /// </summary>
    public enum AuthorizationType
    {
        None = '0',
        Admin = '1',
        Installer = '2',
        ReadOnly_Extended = '3',
        FirmwareUpdate = '4',
        DeviceTemporarilyBlocked = 'l',
    }

    public enum ConnectionType
    {
        [Description("SpProg")]
        SpProg,
        [Description("GdProg")]
        GdProg,
        [Description("MiniProg")]
        MiniProg,
        [Description("OsmServer")]
        OsmServer,
        [Description("LxProg")]
        LxProg,
        [Description("Modem")]
        Modem,
        None,
    }

    /// <summary>
    /// Written to JSON as the lowercase EnumMember text, e.g. CP becomes "cp", so editing that text
    /// changes the JSON format.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OsmDeviceType
    {
        [OsmDeviceType("none")]
        [EnumMember(Value = "none")]
        [Description("None")]
        None = 0x00,

        [OsmDeviceType("lx")]
        [EnumMember(Value = "lx")]
        [Description("LX")]
        LX = 0x01,

        [OsmDeviceType("ag")]
        [EnumMember(Value = "ag")]
        [Description("AG")]
        AG = 0x02,

        [OsmDeviceType("at")]
        [EnumMember(Value = "at")]
        [Description("AT")]
        AT = 0x03,

        [OsmDeviceType("cp")]
        [EnumMember(Value = "cp")]
        [Description("CP")]
        CP = 0x04,
    }

} // end Application.Core.Domain.Connection
