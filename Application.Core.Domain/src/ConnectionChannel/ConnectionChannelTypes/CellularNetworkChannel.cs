/*
 * Settings of one reporting channel over the cellular network: its priority and a primary and a
 * backup server, both created empty so a new channel has neither null. Clone copies the servers
 * too.
 */
using Application.Core.Domain.Monitoring;

namespace Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes
{
    /// <summary>
    /// Reporting over the cellular network (GPRS/LTE) to a primary and a backup server.
    /// </summary>
    public class CellularNetworkChannel : IChannel
    {
        public byte Priority { get; set; }

        public ChannelType Type => ChannelType.CellularNetwork;

        public ServerBaseInfo PrimaryServer { get; set; }

        public ServerBaseInfo BackupServer { get; set; }

        public CellularNetworkChannel()
        {
            PrimaryServer = new ServerBaseInfo();
            BackupServer = new ServerBaseInfo();
        }

        /// <summary>
        /// A null server stays null; otherwise ServerBaseInfo.Clone gives the copy its own server
        /// objects.
        /// </summary>
        public object Clone()
        {
            return new CellularNetworkChannel
            {
                Priority = Priority,
                PrimaryServer = PrimaryServer?.Clone(),
                BackupServer = BackupServer?.Clone()
            };
        }
    }
} // namespace Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes
