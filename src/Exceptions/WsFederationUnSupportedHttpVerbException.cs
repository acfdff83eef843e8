/*
 * Exception that the WS-Federation endpoint throws when a request uses an HTTP verb other than GET
 * or POST; it passes its constructor arguments to WsFederationException.
 */
namespace Cydetra.WsFederation.Exceptions
{
    public class WsFederationUnSupportedHttpVerbException : WsFederationException
    {
        public WsFederationUnSupportedHttpVerbException()
        {
        }

        public WsFederationUnSupportedHttpVerbException(
            string message
        ) : base(message)
        {
        }

        public WsFederationUnSupportedHttpVerbException(
           string message,
           System.Exception inner
       ) : base(message, inner)
        {
        }
    }
}
