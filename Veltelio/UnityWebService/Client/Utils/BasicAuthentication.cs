/*
 * Builds a standard HTTP Basic authorization header from a username and password.
 */
using System;
using System.Net.Http.Headers;
using System.Text;

namespace Veltelio.UnityWebService.Client.Utils
{
	public class BasicAuthentication : IAuthenticationProvider
	{
		private readonly string _username;

		private readonly string _password;

		public BasicAuthentication(string username, string password)
		{
			_username = username;
			_password = password;
		}

		public AuthenticationHeaderValue GetAuthenticationHeaderValue()
		{
			// Joins the two as username:password, then UTF-8 and Base64 encodes the result. For
			// example, user "a" with password "b" gives "YTpi".
			return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{_username}:{_password}")));
		}
	}
}
