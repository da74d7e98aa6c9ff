/*
 * Describes one attached file of a record; each attachment is written to its own spreadsheet row.
 */
namespace FrameworkConverter.Models
{
    public class Attachment
    {
        public string Extension { get; set; }
        public string ContentType { get; set; }
        public string uniqueAttachmentId { get; set; }
        public string Filename { get; set; }
        public long ContentLength { get; set; }
        public string id { get; set; }
    }
}
