/*
 * Declares a WsFederationException subtype with a parameterless constructor, a message constructor
 * and a message-plus-inner-exception constructor, each passing its arguments on to the base.
 */
namespace Cydetra.WsFederation.Exceptions
{
    public class WsFederationSigningKeyException : WsFederationException
    {
        public WsFederationSigningKeyException()
        {
        }

        public WsFederationSigningKeyException(
            string message
        ) : base(message)
        {
        }

        public WsFederationSigningKeyException(
           string message,
           System.Exception inner
       ) : base(message, inner)
        {
        }
    }
}
