using System;

namespace Cydetra.WsFederation.Validation;

/// <summary>
/// Models the result of validating a WS-Federation request
/// </summary>
public class WsFederationValidationResult
{
    /// <summary>
    /// Gets or sets the validated request.
    /// </summary>
    public ValidatedWsFederationMessage ValidatedRequest { get; set; }

    /// <summary>
    /// Gets or sets the error.
    /// </summary>
    public string Error { get; set; }

    /// <summary>
    /// Gets or sets the error description.
    /// </summary>
    public string ErrorDescription { get; set; }

    /// <summary>
    /// Is the result an error; only Error decides this.
    /// </summary>
    public bool IsError => !String.IsNullOrWhiteSpace(this.Error);
}
