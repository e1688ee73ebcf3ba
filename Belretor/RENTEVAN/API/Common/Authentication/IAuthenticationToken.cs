/*
 * Contract for objects that produce a credential string through CreateToken.
 */
namespace Belretor.RENTEVAN.API.Common.Authentication
{
    public interface IAuthenticationToken
    {
        string CreateToken();
    }
}
