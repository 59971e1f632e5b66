/*
 * Serializes, for each event, its SMS notifications, each a pair of a message index and a phone
 * number index. The layout is a UInt16 event count, then per event a one-byte pair count followed
 * by the pairs. ReadData and WriteData walk this layout in the same order, so an entry's position
 * in Notifications is its event's position.
 */
using System.Collections.Generic;
using System.IO;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    /// <summary>
    /// Per event of TransmitterEventList, the SMS sent for it: pairs of message and phone number indexes.
    /// </summary>
    public class TransmitterEventSmsNotificationsDtaParam : DtaParam
    {
        public TransmitterEventSmsNotificationsDtaParam()
            : base(TransmitterParamIndexes.EventSmsNotificationsDtaParam)
        {
        }

        public IList<TransmitterEventSmsNotifications> Notifications { get; set; } = new List<TransmitterEventSmsNotifications>();

        protected override void ReadData(BinaryReader reader)
        {
            // Reset first, so a zero-length stream, meaning no events, leaves an empty list.
            Notifications = new List<TransmitterEventSmsNotifications>();
            if (reader.BaseStream.Length == 0)
            {
                return;
            }

            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                var eventNotifications = new TransmitterEventSmsNotifications { Notifications = new List<TransmitterEventSmsNotification>() };
                // Allows up to 255 pairs per event. Example: counts 1 and 2 give one event with
                // two pairs, taking 2 + 1 + 2 × 4 = 11 bytes.
                var notificationCount = reader.ReadByte();
                for (var j = 0; j < notificationCount; j++)
                {
                    // Read into a local so the message index is consumed before the phone number
                    // index.
                    var messageIndex = reader.ReadInt16();
                    eventNotifications.Notifications.Add(new TransmitterEventSmsNotification { MessageIndex = messageIndex, PhoneNumberIndex = reader.ReadInt16() });
                }

                Notifications.Add(eventNotifications);
            }
        }

        protected override void WriteData(BinaryWriter writer)
        {
            writer.Write((ushort)Notifications.Count);
            foreach (var eventNotifications in Notifications)
            {
                // A null list is written as zero pairs, so ReadData brings it back as an empty
                // list.
                var list = eventNotifications.Notifications ?? new List<TransmitterEventSmsNotification>();
                // The pair count must stay within 0 to 255, since the cast keeps only the low
                // byte.
                writer.Write((byte)list.Count);
                foreach (var notification in list)
                {
                    writer.Write(notification.MessageIndex);
                    writer.Write(notification.PhoneNumberIndex);
                }
            }
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
