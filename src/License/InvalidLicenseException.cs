/*
 * Declares a public exception whose constructors are all internal, so outside code can catch it by
 * type but only this assembly can raise it.
 */
using System;

namespace Cydetra.WsFederation.License
{
    /// <summary>
    /// This exception is thrown when the construction of an license fails.
    /// </summary>
    public class InvalidLicenseException : Exception
    {
        internal InvalidLicenseException()
        {
        }

        internal InvalidLicenseException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying error available through InnerException so callers can see what went
        /// wrong.
        /// </summary>
        internal InvalidLicenseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
