/*
 * Abstraction that supplies an HTTP Authorization header value: a scheme plus an optional
 * parameter.
 */
using System.Net.Http.Headers;

namespace Veltelio.UnityWebService.Client.Utils
{
    public interface IAuthenticationProvider
    {
        AuthenticationHeaderValue GetAuthenticationHeaderValue();
    }
}
