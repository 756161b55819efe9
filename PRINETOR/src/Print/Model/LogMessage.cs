/*
 * Pairs message text with an Agent string. It holds no behaviour.
 */
namespace PRINETOR.Print.Model
{
    public class LogMessage
    {
        public string Message { get; set; }
        public string Agent { get; set; }
    }
}
