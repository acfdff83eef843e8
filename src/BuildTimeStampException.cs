/*
 * Declares an exception type usable only inside its own assembly, with an optional message and
 * underlying cause.
 */
using System;

namespace Cydetra.WsFederation
{
    internal class BuildTimeStampException : Exception
    {
        public BuildTimeStampException() { }

        public BuildTimeStampException(string message) : base(message) { }

        /// <summary>
        /// Keeps the original failure available through InnerException.
        /// </summary>
        public BuildTimeStampException(string message, Exception innerException) : base(message, innerException) { }
    }
}
