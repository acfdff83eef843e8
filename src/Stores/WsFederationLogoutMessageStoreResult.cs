namespace Cydetra.WsFederation.Stores;

/// <summary>
/// Models the result of storing a logout message
/// </summary>
public class WsFederationLogoutMessageStoreResult
{
    /// <summary>
    /// Gets or sets the id of the stored logout message.
    /// </summary>
    public string Id { get; set; }
}
