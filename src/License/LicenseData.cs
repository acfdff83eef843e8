using System;
using System.Collections.Generic;

namespace Cydetra.WsFederation.License;

/// <summary>
/// Models what a licence key says.
/// </summary>
public class LicenseData
{
    /// <summary>
    /// Gets or sets the licensee.
    /// </summary>
    public string Licensee { get; set; }

    /// <summary>
    /// Gets or sets the audiences the licence covers.
    /// </summary>
    public IList<LicenseAudience> Audiences { get; set; }

    /// <summary>
    /// Gets or sets the licence type.
    /// </summary>
    public LicenseType Type { get; set; }

    /// <summary>
    /// Gets or sets the issue date.
    /// </summary>
    public DateTime IssueDate { get; set; }

    /// <summary>
    /// Gets or sets the expiration date.
    /// </summary>
    public DateTime Expiration { get; set; }
}
