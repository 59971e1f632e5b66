/*
 * Settings of an SMS reporting channel: its priority and a primary and a backup server, both of
 * the SMS server type and created empty by the constructor, so a new channel holds no null server.
 */
using Application.Core.Domain.Monitoring;

namespace Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes
{
    /// <summary>
    /// Reporting by SMS to a primary and a backup server phone number.
    /// </summary>
    public class SmsModeChannel : IChannel
    {
        public byte Priority { get; set; }

        public ChannelType Type => ChannelType.Sms;

        public SmsModeServerBaseInfo PrimaryServer { get; set; }

        public SmsModeServerBaseInfo BackupServer { get; set; }

        public SmsModeChannel()
        {
            PrimaryServer = new SmsModeServerBaseInfo();
            BackupServer = new SmsModeServerBaseInfo();
        }

        /// <summary>
        /// Servers are copied through SmsModeServerBaseInfo.Clone; a null server stays null.
        /// </summary>
        public object Clone()
        {
            return new SmsModeChannel
            {
                Priority = Priority,
                PrimaryServer = PrimaryServer?.Clone(),
                BackupServer = BackupServer?.Clone()
            };
        }
    }
} // namespace Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes
