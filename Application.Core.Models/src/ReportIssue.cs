using System.Collections.Generic;

namespace Application.Core.Models
{
    /// <summary>
    /// An issue report: the sender, the message text and any attached files.
    /// </summary>
    public class ReportIssue
    {
        public string Sender { get; set; }
        public string Message { get; set; }
        public ICollection<Attachment> Attachments { get; set; }
    }
}
