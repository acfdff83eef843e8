/*
 * Base for a finished WS-Federation response, holding either the message to send or an error and
 * its description for the browser.
 */
using System;
using Microsoft.IdentityModel.Protocols.WsFederation;

namespace Cydetra.WsFederation.Generators;

/// <summary>
/// A WS-Federation message that HAS been transformed into its final form and is ready to be sent to the browser
/// </summary>
public abstract class GeneratedMessage
{
    /// <summary>
    /// Gets or sets the ws-fed response message generated.
    /// </summary>
    public WsFederationMessage Message { get; set; }

    /// <summary>
    /// Gets or sets the ws-fed error returned to the browser.
    /// </summary>
    public string Error { get; set; }

    /// <summary>
    /// Gets or sets the ws-fed error description returned to the browser.
    /// </summary>
    public string ErrorDescription { get; set; }

    /// <summary>
    /// Is the response an error response
    /// </summary>
    public bool IsError
    {
        get
        {
            // Only Error decides this. A description alone, or an Error made only of spaces, does
            // not count as an error.
            return !String.IsNullOrWhiteSpace(this.Error);
        }
    }
}
