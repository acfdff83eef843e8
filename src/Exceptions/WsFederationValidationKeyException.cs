/*
 * Declares a WsFederationException subtype with the parameterless, message, and
 * message-plus-inner-exception constructors, each passing its arguments on to the base.
 */
namespace Cydetra.WsFederation.Exceptions
{
    public class WsFederationValidationKeyException : WsFederationException
    {
        public WsFederationValidationKeyException()
        {
        }

        public WsFederationValidationKeyException(
            string message
        ) : base(message)
        {
        }

        public WsFederationValidationKeyException(
           string message,
           System.Exception inner
       ) : base(message, inner)
        {
        }
    }
}
