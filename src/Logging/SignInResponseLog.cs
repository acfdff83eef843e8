/*
 * Records the client, subject and error of a sign-in response and prints them as JSON through
 * LogSerializer when the object is turned into a string.
 */
using Cydetra.WsFederation.Generators;
using Cydetra.WsFederation.Validation;

namespace Cydetra.WsFederation.Logging;

/// <summary>
/// Models the logging data for sign-in response
/// </summary>
public class SignInResponseLog
{
    /// <summary>
    /// Gets or sets the subject identifier.
    /// </summary>
    /// <value>
    /// The subject identifier.
    /// </value>
    public string SubjectId { get; set; }

    /// <summary>
    /// Gets or sets the client identifier.
    /// </summary>
    /// <value>
    /// The client identifier.
    /// </value>
    public string ClientId { get; set; }

    /// <summary>
    /// Gets or sets the error.
    /// </summary>
    /// <value>
    /// The error.
    /// </value>
    public string Error { get; set; }

    /// <summary>
    /// Gets or sets the error description.
    /// </summary>
    /// <value>
    /// The error description.
    /// </value>
    public string ErrorDescription { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignInResponseLog"/> class.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <param name="response">The response.</param>
    public SignInResponseLog(ValidatedWsFederationMessage request, GeneratedMessage response)
    {
        // A null request, client or subject is tolerated here; the affected fields stay null and
        // are left out of the JSON.
        ClientId = request?.Client?.ClientId;
        // The subject id comes from the first 'sub' claim. Unlike in the validated-request log, a
        // subject without one is not labelled anonymous and the field is simply omitted.
        SubjectId = request?.Subject?.FindFirst("sub")?.Value;
        // The response is dereferenced directly, so it must not be null.
        Error = response.Error;
        ErrorDescription = response.ErrorDescription;
    }

    /// <summary>
    /// Converts the object to a JSON string.
    /// </summary>
    public override string ToString()
    {
        return LogSerializer.Serialize(this);
    }
}
