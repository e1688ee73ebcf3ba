/*
 * Holds the host name, user name, id, secret, site and client type for one login. ToString returns
 * only the Id, so formatting or logging a Token shows the Guid and none of the other fields.
 */
using System;

namespace Veltelio.IndoorPositioningSystem.Host
{
    public class Token
    {
        public Token(string hostname, string username, Guid id, string secret, string site, string clientType)
        {
            Hostname = hostname;
            Username = username;
            Id = id;
            Secret = secret;
            Site = site;
            ClientType = clientType;
        }

        public string Hostname { get; set; }
        public string Username { get; set; }
        public Guid Id { get; set; }
        public string Secret { get; set; }
        public string Site { get; set; }
        public string ClientType { get; set; }

        public override string ToString()
        {
            return Id.ToString();
        }
    }
}
