/*
 * Records who made a validated WS-Federation request, together with the client's allowed redirect
 * URIs, and prints it as JSON through LogSerializer.
 */
using System.Collections.Generic;
using Cydetra.WsFederation.Validation;

namespace Cydetra.WsFederation.Logging;

/// <summary>
/// Models the logging data for a validated request
/// </summary>
public class ValidatedWsFederationRequestLog
{
    /// <summary>
    /// Gets or sets the client identifier.
    /// </summary>
    /// <value>
    /// The client identifier.
    /// </value>
    public string ClientId { get; set; }

    /// <summary>
    /// Gets or sets the client name.
    /// </summary>
    /// <value>
    /// The client name.
    /// </value>
    public string ClientName { get; set; }

    /// <summary>
    /// Gets or sets the allowed redirect uris.
    /// </summary>
    /// <value>
    /// The allowed redirect uris.
    /// </value>
    public IEnumerable<string> AllowedRedirectUris { get; set; }

    /// <summary>
    /// Gets or sets the subject identifier.
    /// </summary>
    /// <value>
    /// The subject identifier.
    /// </value>
    public string SubjectId { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ValidatedWsFederationRequestLog"/> class.
    /// </summary>
    /// <param name="request">The request.</param>
    public ValidatedWsFederationRequestLog(ValidatedWsFederationMessage request)
    {
        // The request itself must not be null. A null client leaves the client fields null, and
        // LogSerializer then omits them.
        if (request.Client != null)
        {
            ClientId = request.Client.ClientId;
            ClientName = request.Client.ClientName;

            // This holds a reference to the client's own redirect collection, not a copy, and it
            // serializes as a JSON array.
            AllowedRedirectUris = request.Client.RedirectUris;
        }

        // There are three outcomes. No subject leaves SubjectId null and omitted; a subject with a
        // 'sub' claim logs its value; a subject without one logs 'anonymous'.
        if (request.Subject != null)
        {
            var sub = request.Subject.FindFirst("sub");
            if (sub != null)
            {
                SubjectId = sub.Value;
            }
            else
            {
                SubjectId = "anonymous";
            }
        }
    }

    /// <summary>
    /// Converts the object to a JSON string.
    /// </summary>
    public override string ToString()
    {
        return LogSerializer.Serialize(this);
    }
}
