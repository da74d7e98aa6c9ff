/*
 * Describes one JSON entry: five text fields go to columns A–E, and its attachments list, which
 * may be null, goes into the attachment columns.
 */
using System.Collections.Generic;

namespace FrameworkConverter.Models
{
    public class Record
    {
        public string cus_Region { get; set; }
        public string StatusString { get; set; }
        public string InitialUniqueName { get; set; }
        public string ApprovedDate { get; set; }
        public string UniqueName { get; set; }
        public List<Attachment> Attachments { get; set; }
    }
}
