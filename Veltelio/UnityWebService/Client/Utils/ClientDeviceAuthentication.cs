/*
 * Builds a "clientdevice" authorization header carrying the service id, UTF-8 encoded and then
 * Base64 encoded. The header is rebuilt from the stored id on each call.
 */
using System;
using System.Net.Http.Headers;
using System.Text;

namespace Veltelio.UnityWebService.Client.Utils
{
	public class ClientDeviceAuthentication : IAuthenticationProvider
	{
		private readonly string _serviceId;

		public ClientDeviceAuthentication(string serviceId)
		{
			_serviceId = serviceId;
		}

		public AuthenticationHeaderValue GetAuthenticationHeaderValue()
		{
			return new AuthenticationHeaderValue("clientdevice", Convert.ToBase64String(Encoding.UTF8.GetBytes(_serviceId)));
		}
	}
}
