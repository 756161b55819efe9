/*
 * Holds an HTTP call's status code, body text and raw bytes; any code from 200 to 299 counts as
 * success.
 */
namespace PRINETOR.Print.Core.Helpers
{
    class Response
    {
        public bool IsSuccessStatusCode => StatusCode >= 200 && StatusCode <= 299;
        public int StatusCode { get; set; }
        public string Result { get; set; }
        public byte[] File { get; set; }
        public string StatusDescription { get; set; }
    }
}
