/*
 * Three Exception subclasses that add no state of their own and only pass their message to the
 * base class; only the not-acceptable one can also wrap an inner exception as its cause.
 */
using My.Shared.Infrastructure;

namespace My.AppMain
{
    public class APINotAcceptableException : Exception
    {
        public APINotAcceptableException(string message) : base(message)
        {
        }
        public APINotAcceptableException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
    public class APIBadRequestException : Exception
    {
        public APIBadRequestException(string message) : base(message)
        {
        }
    }
    public class APIUnauthorizedException : Exception
    {
        public APIUnauthorizedException(string message) : base(message)
        {
        }
    }
}
