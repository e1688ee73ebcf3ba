/*
 * Builds an "application" authorization header whose parameter is the application key, UTF-8
 * encoded and then Base64 encoded.
 */
using System;
using System.Net.Http.Headers;
using System.Text;

namespace Veltelio.UnityWebService.Client.Utils
{
	public class ApplicationAuthentication : IAuthenticationProvider
	{
		private readonly string _applicationKey;

		public ApplicationAuthentication(string applicationKey)
		{
			_applicationKey = applicationKey;
		}

		public AuthenticationHeaderValue GetAuthenticationHeaderValue()
		{
			// A null key makes GetBytes throw.
			return new AuthenticationHeaderValue("application", Convert.ToBase64String(Encoding.UTF8.GetBytes(_applicationKey)));
		}
	}
}
