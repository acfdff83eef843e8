/*
 * Exception that the WS-Federation endpoint throws when wa is present but is neither a sign-in nor
 * a sign-out action; its constructors forward to WsFederationException.
 */
namespace Cydetra.WsFederation.Exceptions
{
    public class WsFederationUnknownMessageTypeException : WsFederationException
    {
        public WsFederationUnknownMessageTypeException()
        {
        }

        public WsFederationUnknownMessageTypeException(
            string message
        ) : base(message)
        {
        }

        public WsFederationUnknownMessageTypeException(
           string message,
           System.Exception inner
       ) : base(message, inner)
        {
        }
    }
}
