/*
 * APIException for backend failures; the parameterless constructor supplies a default message and
 * the other takes the caller's message.
 */
namespace Belretor.RENTEVAN.API.Common.Exceptions
{
    public class ServerErrorException : APIException
    {
        public ServerErrorException()
            : base("Error occured on the Backend server while processing operation/request.")
        {

        }
        public ServerErrorException(string message)
            : base(message)
        {

        }
    }
}
