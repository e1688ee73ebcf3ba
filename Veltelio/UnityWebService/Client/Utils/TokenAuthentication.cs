/*
 * Builds a "Token" authorization header from either a ready access token or a token id and secret
 * that it combines itself.
 */
using System;
using System.Net.Http.Headers;
using System.Text;

namespace Veltelio.UnityWebService.Client.Utils
{
	public class TokenAuthentication : IAuthenticationProvider
	{
		private readonly string _accessToken;

		public TokenAuthentication(Guid tokenId, string secret)
			:this(tokenId.ToString(), secret)
		{ }

		public TokenAuthentication(string tokenId, string secret)
		{
			// Encoded once here as Base64 of the UTF-8 text "tokenId:secret". The Guid overload
			// formats the id with ToString first.
			_accessToken = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{tokenId}:{secret}"));
		}

		public TokenAuthentication(string accessToken)
		{
			_accessToken = accessToken;
		}

		public AuthenticationHeaderValue GetAuthenticationHeaderValue()
		{
			return new AuthenticationHeaderValue("Token", _accessToken);
		}
	}
}
