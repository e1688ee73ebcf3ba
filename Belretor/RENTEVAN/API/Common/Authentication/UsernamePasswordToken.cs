/*
 * Builds a credential of the form username:password from two strings whose combined length is
 * checked against MAX_TOKEN_LENGTH.
 */
using System;


namespace Belretor.RENTEVAN.API.Common.Authentication
{
    public class UsernamePasswordToken : AuthenticationToken
    {
        public string Username { get; }
        public string Password { get; }

        public UsernamePasswordToken(string username, string password)
        {
            // Only the sum is checked, so 30 + 34 = 64 passes. A null username or password fails
            // here when Length is read.
            if (username.Length + password.Length > MAX_TOKEN_LENGTH)
                throw new ArgumentException($"Username and password combined length exceeds maximum allowed token length of {MAX_TOKEN_LENGTH}");

            Username = username;
            Password = password;
        }

        protected override string GetTokenString()
        {
            // For example, "ann" and "pw" give "ann:pw".
            return $"{Username}:{Password}";
        }
    }
}
