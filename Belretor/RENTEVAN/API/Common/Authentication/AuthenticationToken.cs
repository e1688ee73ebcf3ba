/*
 * Abstract credential base; CreateToken returns whatever string the subclass builds in
 * GetTokenString, and subclasses check their input lengths against MAX_TOKEN_LENGTH.
 */
namespace Belretor.RENTEVAN.API.Common.Authentication
{
    public abstract class AuthenticationToken : IAuthenticationToken
    {
        public const int MAX_TOKEN_LENGTH = 64;

        protected abstract string GetTokenString();
        public string Token { get; protected set; }

        public string CreateToken()
        {
            return GetTokenString();
        }
    }
}
