/*
 * Holds the credentials and identity a client sends to be authenticated: user name, password,
 * passphrase, a Guid and a machine name.
 */
using System;

namespace PRINETOR.Freight.Model.App
{
    public class AuthenticateRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Passphrase { get; set; }
        public Guid UId { get; set; }
        public string MachineName { get; set; }

    }
}
