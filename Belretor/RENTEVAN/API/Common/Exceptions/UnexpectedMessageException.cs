/*
 * APIException with a caller message and an optional inner cause, which must itself be an
 * APIException rather than any Exception.
 */
namespace Belretor.RENTEVAN.API.Common.Exceptions
{
    public class UnexpectedMessageException : APIException
    {
        public UnexpectedMessageException(string message)
            : base(message)
        {

        }
        public UnexpectedMessageException(string message, APIException innerException)
            : base(message, innerException)
        {

        }
    }
}
