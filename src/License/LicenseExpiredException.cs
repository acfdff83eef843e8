/*
 * Declares a public exception whose constructors are all internal, so outside code can catch it by
 * type but only this assembly can raise it.
 */
using System;

namespace Cydetra.WsFederation.License
{
    /// <summary>
    /// This exception is thrown when a license has expired.
    /// </summary>
    public class LicenseExpiredException : Exception
    {
        internal LicenseExpiredException()
        {
        }

        internal LicenseExpiredException(string message) : base(message)
        {
        }

        internal LicenseExpiredException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
