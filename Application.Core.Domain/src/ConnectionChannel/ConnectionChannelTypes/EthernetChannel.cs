/*
 * Settings of an Ethernet reporting channel: a priority and a primary and a backup server, which
 * the constructor creates empty so neither starts null.
 */
using Application.Core.Domain.Monitoring;

namespace Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes
{
    /// <summary>
    /// Reporting over Ethernet to a primary and a backup server.
    /// </summary>
    public class EthernetChannel : IChannel
    {
        public byte Priority { get; set; }

        /// <summary>
        /// Fixed by the class; it has no setter.
        /// </summary>
        public ChannelType Type => ChannelType.Ethernet;

        public ServerBaseInfo PrimaryServer { get; set; }

        public ServerBaseInfo BackupServer { get; set; }

        public EthernetChannel()
        {
            PrimaryServer = new ServerBaseInfo();
            BackupServer = new ServerBaseInfo();
        }

        /// <summary>
        /// Copies each server through ServerBaseInfo.Clone and keeps a null one null, so edits to
        /// the copy's servers leave these alone.
        /// </summary>
        public object Clone()
        {
            return new EthernetChannel
            {
                Priority = Priority,
                PrimaryServer = PrimaryServer?.Clone(),
                BackupServer = BackupServer?.Clone()
            };
        }
    }
} // namespace Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes
