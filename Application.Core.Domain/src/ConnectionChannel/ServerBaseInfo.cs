namespace Application.Core.Domain.ConnectionChannel
{
    /// <summary>
    /// Address and port of one monitoring server, kept as text as they are stored in the device.
    /// </summary>
    public class ServerBaseInfo
    {
        public bool IsActive { get; set; }

        public string Address { get; set; }

        public string Port { get; set; }

        public ServerBaseInfo Clone()
        {
            return (ServerBaseInfo)MemberwiseClone();
        }
    }
} // namespace Application.Core.Domain.ConnectionChannel
