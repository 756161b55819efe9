/*
 * Holds the result of an authentication attempt: a success flag, a token, the user name, a
 * PrintAgent and a message.
 */
using PRINETOR.Freight.Model.Printing;

namespace PRINETOR.Freight.Model.App
{
    public class AuthenticateResponse
    {
        public bool IsAuthenticated { get; set; }
        public string Token { get; set; }
        public string Username { get; set; }
        public PrintAgent Agent { get; set; }
        public string Message { get; set; }

    }
}
