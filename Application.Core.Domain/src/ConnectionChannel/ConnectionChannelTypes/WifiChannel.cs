/*
 * Settings of a Wi-Fi reporting channel: its priority and a primary and a backup server, created
 * empty so neither is null on a new channel.
 */
using Application.Core.Domain.Monitoring;

namespace Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes
{
    /// <summary>
    /// Reporting over Wi-Fi to a primary and a backup server.
    /// </summary>
    public class WifiChannel : IChannel
    {
        public byte Priority { get; set; }

        public ChannelType Type => ChannelType.Wifi;

        public ServerBaseInfo PrimaryServer { get; set; }

        public ServerBaseInfo BackupServer { get; set; }

        public WifiChannel()
        {
            PrimaryServer = new ServerBaseInfo();
            BackupServer = new ServerBaseInfo();
        }

        /// <summary>
        /// Each server is copied through ServerBaseInfo.Clone, so the copy and the original share
        /// no server object; a null server stays null.
        /// </summary>
        public object Clone()
        {
            return new WifiChannel
            {
                Priority = Priority,
                PrimaryServer = PrimaryServer?.Clone(),
                BackupServer = BackupServer?.Clone()
            };
        }
    }
} // namespace Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes
