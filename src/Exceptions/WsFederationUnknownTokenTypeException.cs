/*
 * Declares a WsFederationException subtype whose three constructors (none, message, and message
 * with inner exception) each forward their arguments unchanged to the base constructor.
 */
namespace Cydetra.WsFederation.Exceptions
{
    public class WsFederationUnknownTokenTypeException : WsFederationException
    {
        public WsFederationUnknownTokenTypeException()
        {
        }

        public WsFederationUnknownTokenTypeException(
            string message
        ) : base(message)
        {
        }

        public WsFederationUnknownTokenTypeException(
           string message,
           System.Exception inner
       ) : base(message, inner)
        {
        }
    }
}
