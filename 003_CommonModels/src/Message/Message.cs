namespace Common.Models.Message
{
    /// <summary>
    /// The content of one voicemail or fax as messages/get returns it: Data in base64, and its MIME type.
    /// </summary>
    public class Message
    {
        public string Data { get; set; }

        public string MimeType { get; set; }
    }
}
