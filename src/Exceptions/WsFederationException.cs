/*
 * An abstract base exception whose protected constructors only forward to System.Exception, so it
 * can never be thrown directly.
 */
namespace Cydetra.WsFederation.Exceptions
{
    public abstract class WsFederationException : System.Exception
    {
        protected WsFederationException()
        {
        }

        protected WsFederationException(
            string message
        ) : base(message)
        {
        }

        /// <summary>
        /// Keeps the original failure as InnerException.
        /// </summary>
        protected WsFederationException(
           string message,
           System.Exception inner
       ) : base(message, inner)
        {
        }
    }
}
