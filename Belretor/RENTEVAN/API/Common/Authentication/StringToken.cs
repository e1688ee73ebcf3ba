/*
 * Wraps a ready-made token string that is checked once at construction and then returned unchanged
 * by GetTokenString.
 */
using static Belretor.RENTEVAN.Common.Validation.Ensure;

namespace Belretor.RENTEVAN.API.Common.Authentication
{
    public class StringToken : AuthenticationToken
    {
        public StringToken(string token)
        {
            // Null or empty input is rejected here, before Length is read on the next line.
            NotNullOrEmpty(token, nameof(token));
            // The limit is inclusive, so a 64-character token passes and a 65-character one is
            // rejected.
            LessThanOrEqual(token.Length, MAX_TOKEN_LENGTH, nameof(token));
            Token = token;
        }

        protected override string GetTokenString()
        {
            return Token;
        }
    }
}
